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

        public IFinSourceBaseService СreditIncomeService
        {
            get { return new FinSourceBaseService("d3a9668b-0a65-4a6a-bca6-090768c822d0"); }
        }

        public IFinSourceBaseService СreditIssuedService
        {
            get { return new FinSourceBaseService("fb029d1d-e648-46b4-8a1f-bff21ea0fbf5"); }
        }

        public IFinSourceBaseService GuarantIssuedService
        {
            get { return new FinSourceBaseService("042556fd-89a9-4b44-bc3e-2e645560a6bf"); }
        }

        public IFinSourceBaseService GuarantIncomeService
        {
            get { return new FinSourceBaseService("8085e515-d224-4725-ada9-855d9d83bb8c"); }
        }

        /// <summary>As GetCreditClassifierRef: no rules, the record "not specified", -1.</summary>
        public int GetGuaranteeClassifierRef(string entityKey, string clsKey, bool regress, int sourceID)
        {
            return -1;
        }

        public IFinSourceBaseService CapitalService
        {
            get { return new FinSourceBaseService("799c95c4-1816-45dc-8faf-1326767c0a98"); }
        }

        /// <summary>As for credits: no classification rules, the record "not specified".</summary>
        public int GetCapitalClassifierRef(string entityKey, string clsKey, int sourceID, int refOKV)
        {
            return -1;
        }

        public IIndicatorsService BKKUIndicators
        {
            get { return new IndicatorsService(scheme); }
        }

        /// <summary>
        /// The stand-in keeps no rules that relate credits to budget codes (the server's own
        /// classification): every record gets the classifier's record "not specified", -1.
        /// </summary>
        public int GetCreditClassifierRef(string entityKey, string clsKey, int sourceID, int refOKV, CreditsTypes creditsType, int refTerrType, string programCode)
        {
            return -1;
        }

        /// <summary>A section of the module: the table of its contracts.</summary>
        private class FinSourceBaseService : IFinSourceBaseService
        {
            public FinSourceBaseService(string entityKey)
            {
                EntityKey = entityKey;
            }

            public string EntityKey { get; private set; }
        }
    }
}
