namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Доступ к хранилищу исходных текстов (VSS).
    /// </summary>
    public interface IVSSFacade
    {
        /// <summary>Есть ли файл в хранилище</summary>
        bool Find(string vssSpec);

        /// <summary>Состояние файла</summary>
        VSSFileStatus IsCheckedOut(string vssSpec);

        /// <summary>Пользователь, извлекший файл</summary>
        string GetCheckOutUser(string vssSpec);
    }
}
