namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание вычисления (команды MDX) куба.
    /// </summary>
    public class CalculationInfo
    {
        public string Expression { get; set; }
    }
}
