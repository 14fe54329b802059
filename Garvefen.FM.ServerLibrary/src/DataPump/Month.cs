namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Месяцы расписания, январь - 0.</summary>
    public enum Month
    {
        Jan, Feb, Mar, Apr, May, Jun, Jul, Aug, Sep, Oct, Nov, Dec
    }
}
