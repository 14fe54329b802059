/*
 * Lists the editor's command icons as enum members. Their implicit values run from 0 for
 * imgOptions to 34 for imgFillColor, one value per icon.
 */
namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Значки команд редактора в списке DiargamEditor.ImageList.
    /// </summary>
    public enum Images
    {
        /// <summary>
        /// Each value comes from the member's position in the list. Inserting or moving a member
        /// shifts the number of every member after it.
        /// </summary>
        imgOptions,
        imgStereotype,
        imgFormat,
        imgAttrVisible,
        imgAttributes,
        imgAutoSize,
        imgBackGround,
        imgForeGround,
        imgClsBridge,
        imgClsData,
        imgClsFact,
        imgClsFix,
        imgEditUndo,
        imgEditRedo,
        imgShow,
        imgHide,
        imgNewComment,
        imgNewEntity,
        imgNewPackage,
        imgNewtable,
        imgNewAssociation,
        imgPageSetupDialod,
        imgPrintOnPage,
        imgPrintPreview,
        imgRefresh,
        imgSaveAsMetafile,
        imgSaveDiagram,
        imgShadow,
        imgStandartFormatting,
        imgDelete,
        imgDeleteFromScheme,
        imgFindInTree,
        imgLineColor,
        imgLineWidth,
        imgFillColor
    }
}
