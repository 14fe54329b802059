using Microsoft.AnalysisServices;
using Garvefen.FM.Client.OLAPStructures;

namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Класс, предназначенный для работы с кубом многомерной базы данных Analysis Management Objects.
    /// </summary>
    public class AMOCube : BaseAMOObject
    {
    }
}
