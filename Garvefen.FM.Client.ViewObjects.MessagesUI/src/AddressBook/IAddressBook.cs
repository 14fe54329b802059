/*
 * Contract for a source of address book entries, returned as users and groups.
 */
using System.Collections.Generic;

namespace Garvefen.FM.Client.ViewObjects.MessagesUI.AddressBook
{
    public interface IAddressBook
    {
        List<AddressBookElement> GetUsers();

        List<AddressBookElement> GetGroups();
    }
}
