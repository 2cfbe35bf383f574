/*
 * Holds a grid size as a nullable value, a unit type and three flags. Every member is a plain
 * stored property, with no validation and nothing derived between them.
 */
using System.Web;

public class GridLength
{
    private GridUnitType _GridUnitType;
    private bool _IsAuto;
    private bool _IsStar;
    private bool _IsAbsolute;
    private double? _Value;

    public GridLength() {}

    /// <summary>
    /// A null val leaves Value null, as the parameterless constructor does, and GridUnitType keeps
    /// its enum default.
    /// </summary>
    public GridLength(double? val) 
    {
        Value = val;
    }

    /// <summary>
    /// Sets only Value and GridUnitType. IsAuto, IsStar and IsAbsolute stay false, because no flag
    /// is derived from the unit type.
    /// </summary>
    public GridLength(double value, GridUnitType unitType)
    {
        Value = value;
        GridUnitType = unitType;
    }

    public GridUnitType GridUnitType
    {
        get { return _GridUnitType; }
        set { _GridUnitType = value; }
    }

    public bool IsAuto
    {
        get { return _IsAuto; }
        set { _IsAuto = value; }
    }

    public bool IsStar
    {
        get { return _IsStar; }
        set { _IsStar = value; }
    }

    public bool IsAbsolute
    {
        get { return _IsAbsolute; }
        set { _IsAbsolute = value; }
    }

    public double? Value
    {
        get { return _Value; }
        set { _Value = value; }
    }
}
