/*
 * Runs validation rules described in an XML configuration against a selected master data row and
 * its detail tables, and gathers every resulting message into one holder. The public overload that
 * takes a master row opens a database connection and passes it to the private overload. The
 * private overload runs the master-level validators first. Then, for each master-detail composite
 * node, it loads that node's detail table and runs the master-detail, master-detail-detail and
 * detail validators in that order. The overload that takes only a configuration opens a connection
 * but produces no messages.
 */
using System;



using System.Xml;

using System.Data;



using Garvefen.FM.Common;

using Garvefen.FM.Common.Xml;

using Garvefen.FM.Client.Workplace;

using Garvefen.FM.Client.Workplace.Gui;

using Garvefen.FM.ServerLibrary;

using Garvefen.FM.ServerLibrary.Validations;

using Garvefen.FM.Client.Common;



using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations;

using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Validations;



using Garvefen.FM.Common.Validations;

using Garvefen.FM.Common.Validations.Messages;



namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee.GuaranteeIssued

{
    class GuaranteeIssuedValidation

    {



        /// <summary>

        /// Валидация данных. Вызывается для настройки списка реквизитов

        /// </summary>

        /// <param name="configuration">Файл конфигурации для валидации</param>

        /// <returns></returns>

        public static IValidatorMessageHolder Validate(XmlDocument configuration)

        {

            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)

            {

                return null;

            }

        }



        /// <summary>

        ///  Валидация данных. Открытие существующего экземпляра СФПД

        /// </summary>

        /// <param name="configuration">Файл конфигурации для валидации</param>

        /// <param name="masterRow">Данные выбранного экземпляра СФПД</param>

        /// <returns></returns>

        public static IValidatorMessageHolder Validate(XmlDocument configuration, DataRow masterRow)

        {

            // The connection stays open until the private overload returns, so every detail table
            // it loads is read through this one connection before it is disposed.
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)

            {

                return Validate(configuration, masterRow, db);

            }

        }



        /// <summary>

        /// Валидация данных.

        /// </summary>

        /// <param name="configuration">Файл конфигурации для валидации</param>

        /// <param name="masterRow">Данные выбранного экземпляра СФПД</param>

        /// <param name="db">Подключение к БД</param>

        /// <returns></returns>

        private static IValidatorMessageHolder Validate(XmlDocument configuration, DataRow masterRow, IDatabase db)

        {

            // One holder collects the results of every validator below, in the order they run.
            ValidationMessages messageHolder = new ValidationMessages();



            {

                // The path is absolute, so only MasterValidator elements directly under the root
                // composite are matched.
                XmlNodeList nodeList = configuration.SelectNodes(

                    "/Validations/MasterCompositeValidator/MasterValidator");

                if (nodeList != null)

                {

                    foreach (XmlNode node in nodeList)

                    {

                        FinSourceMasterValidator validator = new FinSourceMasterValidator(node);

                        // Given that path, the parent node is always the MasterCompositeValidator
                        // element, so every master validator gets the same "key" value. That
                        // attribute must exist, or reading its Value fails.
                        messageHolder.Add(

                            validator.Validate(

                                masterRow,

                                node.ParentNode.Attributes["key"].Value)

                            );

                    }

                }

            }



            {

                // Declared outside the loops and reassigned for each MasterDetailDetailValidator
                // node, so it holds only the table loaded for the current node.
                DataTable originalDetailTable;

                XmlNodeList hierarcNodeList = configuration.SelectNodes(

                    "/Validations/MasterCompositeValidator/MasterDetailCompositeValidator");

                if (hierarcNodeList != null)

                {

                    foreach (XmlNode hierarcNode in hierarcNodeList)

                    {



                        // The master row's "ID" must convert to an int. The table is loaded once
                        // per composite, using the composite's associationKey, and the three
                        // validator groups below share it.
                        DataTable currentDetailTable = Utils.GetDetailTable(db,

                            Convert.ToInt32(masterRow["ID"]), hierarcNode.Attributes["associationKey"].Value);



                        // master - detail

                        {

                            // The relative path matches only the direct children of the current
                            // composite. For example, a composite with two MasterDetailValidator
                            // children adds two results, both against the same detail table.
                            XmlNodeList nodeList = hierarcNode.SelectNodes("MasterDetailValidator");

                            if (nodeList != null)

                            {

                                foreach (XmlNode node in nodeList)

                                {

                                    FinSourceMasterDetailValidator validator =

                                        new FinSourceMasterDetailValidator(node);

                                    messageHolder.Add(

                                        validator.Validate(

                                            masterRow,

                                            currentDetailTable));

                                }

                            }

                        }



                        // master - detail - detail

                        {

                            XmlNodeList nodeList = hierarcNode.SelectNodes("MasterDetailDetailValidator");

                            if (nodeList != null)

                            {

                                foreach (XmlNode node in nodeList)

                                {

                                    // This second table is looked up with the validator node's own
                                    // associationKey rather than the composite's. It is queried
                                    // again for every node, even when two nodes name the same key.
                                    originalDetailTable = Utils.GetDetailTable(db,

                                        Convert.ToInt32(masterRow["ID"]), node.Attributes["associationKey"].Value);



                                    FinSourceMasterDetailDetailValdator validator =

                                        new FinSourceMasterDetailDetailValdator(node);

                                    messageHolder.Add(

                                        validator.Validate(

                                            masterRow,

                                            currentDetailTable,

                                            originalDetailTable)

                                        );

                                }

                            }

                        }



                        // detail

                        {

                            XmlNodeList nodeList = hierarcNode.SelectNodes("DetailValidator");

                            if (nodeList != null)

                            {

                                foreach (XmlNode node in nodeList)

                                {

                                    // Detail validators see only the detail table, not the master
                                    // row.
                                    FinSourceDetailValidator detailValidator = new FinSourceDetailValidator(node);

                                    messageHolder.Add(

                                        detailValidator.Validate(currentDetailTable)

                                        );

                                }

                            }

                        }

                    }

                }

            }



            // The holder is returned even when no validator matched, so it may hold no messages.
            return messageHolder;

        }

    }

}
