// Пространство имен элементов диаграммы: его подключают команды, типов в нем нет.
namespace Garvefen.FM.Client.DiagramEditor.DiagramElements
{
}
