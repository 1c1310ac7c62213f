/*
 * Names the integer codes for a treatment's image kinds, visibility, pen and line-end styles,
 * layers, contour parts, operation results and study progress, plus a struct holding a line's two
 * WPF points.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Treatment {
    
    
    /// <summary>
    /// Numbering starts at 1, so a default or zero value matches no named image type.
    /// </summary>
    public enum ImageTypeTreatment : int {
        
        LateralPhoto = 1,

        FrontalPhoto = 2,
        
        LateralRadio = 3,
        
        FrontalRadio = 4,
    }
    
    public enum VisibilityType : int {
        
        Default = 0,
        
        Reduced = 1,
        
        Extended = 2,

        Invisible = 3,

        FullVisible = 4,

        InternalVisible = 5,

        ThumbnailVisible = 6,
    }
    
    public enum PenStyle : int {
        
        Solid = 0,
        
        Point = 1,
        
        Dash = 2,
        
        PointDash = 3,
    }

    public enum LineCap : int {
        
        None = 0,
        
        Arrow = 1,
        
        InvertedArrow = 2,
        
        Circle = 3,
    }

    [System.Serializable()]
    public enum GlobalLayerType : int {
        
        TextLayer = 0,
        
        FreeDrawLayer = 1,
    }

    public enum ContourLineType : int {
        
        FirstShift = 0,
        
        SecondShift = 1,
        
        FirstBezierContourLine = 2,
    }

    public enum ContourPointType : int {
        
        Shift = 0,
        
        Anchor = 1,
    }
    
    public enum OparationReturnType : int {
        
        Error = 0,
        
        Point = 1,
        
        Scalar = 2,
        
        Angle = 3,
        
        Proportion = 4,
    }
    
    /// <summary>
    /// The values run from 0 to 7, with Discart at 255, so every state fits in the byte that
    /// ChangeStateStudy and ChangeStateStudy2 take.
    /// </summary>
    public enum StudyState : int {
        
        Pending = 0,
        
        ReadyForStudy = 1,
        
        CalibratedImages = 2,
        
        Contours = 3,
        
        Done = 4,
        
        Verified = 5,
        
        Printed = 6,
        
        Handed = 7,
        
        Discart = 255,
    }
    
    /// <summary>
    /// As a struct it is copied on assignment, and both points default to (0,0).
    /// </summary>
    public struct LinePoints {
        
        public System.Windows.Point Start;
        
        public System.Windows.Point End;
    }
}
