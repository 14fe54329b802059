// Part of the stand-in for the FM application server, written for this project.
using System;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The services of the "Источники финансирования" module. A section of its interface is
    /// visible to a user with any right on the system object of the section's name.
    /// </summary>
    internal class FinSourcePlanningFace : IFinSourcePlanningFace
    {
        private readonly Scheme scheme;

        public FinSourcePlanningFace(Scheme scheme)
        {
            this.scheme = scheme;
        }

        /// <summary>The year after the current one: planning is for the next budget year.</summary>
        public int BaseYear
        {
            get { return DateTime.Today.Year + 1; }
        }

        public bool CheckUIModuleVisible(string moduleName)
        {
            return ((UsersManager)scheme.UsersManager).HasAnyPermission(moduleName);
        }
    }
}
