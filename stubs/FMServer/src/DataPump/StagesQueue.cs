// Part of the stand-in for the FM application server, written for this project.
using System.Collections.Generic;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>The six stages of a pump program, from the preview to the check of the data.</summary>
    internal class StagesQueue : IStagesQueue
    {
        private static readonly string[] comments =
        {
            "Предварительный просмотр файлов источников", "Закачка файлов источников", "Обработка закачанных данных",
            "Сопоставление классификаторов данных", "Расчет многомерной базы", "Проверка закачанных данных"
        };

        private readonly SortedDictionary<PumpProcessStates, StagesQueueElement> elements = new SortedDictionary<PumpProcessStates, StagesQueueElement>();

        public StagesQueue()
        {
            for (PumpProcessStates state = PumpProcessStates.PreviewData; state <= PumpProcessStates.CheckData; state++)
                elements.Add(state, new StagesQueueElement(state, comments[state - PumpProcessStates.PreviewData]));
        }

        public IStagesQueueElement this[PumpProcessStates state]
        {
            get { return Element(state); }
        }

        public StagesQueueElement Element(PumpProcessStates state)
        {
            StagesQueueElement element;
            return elements.TryGetValue(state, out element) ? element : null;
        }

        public IStagesQueueElement GetInProgressQueueElement()
        {
            foreach (StagesQueueElement element in elements.Values)
                if (element.StageCurrentState == StageState.InProcess)
                    return element;
            return null;
        }

        public bool Locked { get; set; }
    }
}
