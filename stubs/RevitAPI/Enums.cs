// Plain stand-in for Revit's API (Autodesk.Revit.DB.Structure): the enums, with the members
// this project's callers name. It is not Revit and rebuilds none of it.
namespace Autodesk.Revit.DB.Structure
{
    public enum DistributionType { Uniform, VaryingLength }

    public enum FabricLocation { TopOrExternal, BottomOrInternal }

    public enum FabricSheetAlignment { NullAlignment, StartingEdgeAlignment, EndingEdgeAlignment, BothEdgesAlignment }

    public enum FabricSheetLayoutPattern { ActualSpacing, FixedNumber, MaximumSpacing, NumberWithSpacing, QuantitativeSpacing }

    public enum MultiplanarOption { IncludeOnlyPlanarCurves, IncludeAllMultiplanarCurves }

    public enum RebarDeformationType { Deformed, Plain }

    public enum RebarHookOrientation { Left, Right }

    public enum RebarLayoutRule { Single, FixedNumber, MaximumSpacing, NumberWithSpacing, MinimumClearSpacing }

    public enum RebarPresentationMode { All, FirstLast, Middle, Select }

    public enum RebarStyle { Standard, StirrupTie }

    public enum ReinforcementBarOrientation { TopOrExterior, BottomOrInterior, NearSide, FarSide }

    public enum WireDistributionDirection { Major, Minor }

    public enum RebarFreeFormValidationResult { Success, EmptyCurveLoop, DiscontinuousCurveLoop }
}
