// Stand-in for the Infragistics.Win enumerations, written for this project.
namespace Infragistics.Win
{
    /// <summary>A boolean that may be left to the control's default.</summary>
    public enum DefaultableBoolean { Default, True, False }

    /// <summary>What a masked value holds: raw, or with the mask's literals or prompt characters.</summary>
    public enum MaskMode { Raw, IncludeLiterals, IncludePromptChars, IncludeBoth, IncludeLiteralsWithPadding }

    /// <summary>Horizontal alignment of text.</summary>
    public enum HAlign { Default, Left, Center, Right }

    /// <summary>Vertical alignment of text.</summary>
    public enum VAlign { Default, Top, Middle, Bottom }

    /// <summary>Border of a control; None draws no border, any other value a single line.</summary>
    public enum UIElementBorderStyle { Default, None, Solid, Dotted }

    /// <summary>Style of a combo editor: DropDown allows typing, DropDownList only picking.</summary>
    public enum DropDownStyle { Default, DropDown, DropDownList }

    /// <summary>Look of an editor; the stand-ins have the look of the system.</summary>
    public enum EmbeddableElementDisplayStyle { Default, Standard, Office2007 }

    /// <summary>Look of an editor's buttons; the stand-ins have the look of the system.</summary>
    public enum UIElementButtonStyle { Default, FlatBorderless }

    /// <summary>Gradient of a background from BackColor to BackColor2; the stand-ins paint BackColor2.</summary>
    public enum GradientStyle { Default, None, Vertical, Horizontal, ForwardDiagonal, BackwardDiagonal, Rectangular, Elliptical }
}
