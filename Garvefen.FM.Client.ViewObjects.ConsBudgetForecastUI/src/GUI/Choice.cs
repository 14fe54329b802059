namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.GUI
{
    /// <summary>
    /// Значение параметра в списке выбора и его наименование
    /// </summary>
    internal class Choice
    {
        public Choice(object value, string text)
        {
            Value = value;
            Text = text;
        }

        public object Value { get; private set; }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
