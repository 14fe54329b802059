namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Индикатор хода длительной операции в строке состояния главного окна.
    /// </summary>
    public interface IProgress
    {
        /// <summary>Что делается.</summary>
        string Caption { get; set; }

        int MaxProgress { get; set; }

        /// <summary>Пройдено из MaxProgress; индикатор показывается, пока не вызван StopProgress.</summary>
        int Position { get; set; }

        /// <summary>Текст у индикатора.</summary>
        string Text { get; set; }

        /// <summary>Прячет индикатор.</summary>
        void StopProgress();
    }
}
