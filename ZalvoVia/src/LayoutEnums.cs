/// <summary>
/// Global-namespace enums naming layout and text options, among them font weights, grid sizing
/// units, selection and stretch modes.
/// </summary>
public enum FontWeights
{
    Black,
    Bold,
    ExtraBold,
    ExtraLight,
    Light,
    Normal,
    Medium,
    SemiBold,
    SemiLight,
    Thin
}

public enum GridUnitType
{
    Auto,
    Pixel,
    Star
}

public enum IntersectionDataParentType
{
    Matrix,
    Chart,
    Tile,
    None
}

public enum SelectionMode
{
    Extended,
    Multiple,
    Single
}

public enum Stretch
{
    Fill,
    None,
    Uniform,
    UniformToFill
}

public enum TextDecorations
{
    Underline
}
