using Microsoft.AnalysisServices;
using Garvefen.FM.Client.OLAPStructures;

namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Класс, предназначенный для работы с источником представлений базы данных.
    /// </summary>
    public class AMODSV : BaseAMOObject
    {
    }
}
