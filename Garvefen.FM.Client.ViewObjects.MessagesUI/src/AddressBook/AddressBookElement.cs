namespace Garvefen.FM.Client.ViewObjects.MessagesUI.AddressBook
{
    /// <summary>
    /// Адресат из адресной книги: пользователь или группа.
    /// </summary>
    public class AddressBookElement
    {
    }
}
