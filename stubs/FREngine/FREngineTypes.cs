// Stand-in for the part of the FREngine OCR engine's COM interop that the authoring tool's partial
// interop file (002 FREngine/IFREngine11.cs, built into this project) names and lacks: the document
// coclass, its page collection and the parameter objects that IEngine's factories return. No engine
// is here (see OcrEngineLoader), so nothing implements these; they let the code that drives the
// engine (Utility/ConverterOCR2Text, Utility/OCREngineSingleton) compile and take its no-engine path.
namespace FREngine
{
    /// <summary>
    /// The file marks its interfaces [TypeIdentifier], as the compiler does for interop types it
    /// embeds in the assembly that uses them. Built into this assembly they would be taken for such
    /// embedded copies and be invisible to 002 (CS1748), so inside namespace FREngine the attribute
    /// binds to this one, which means nothing; the file itself is left as it is.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Interface | System.AttributeTargets.Enum | System.AttributeTargets.Delegate)]
    internal sealed class TypeIdentifierAttribute : System.Attribute
    {
        public TypeIdentifierAttribute()
        {
        }

        public TypeIdentifierAttribute(string scope, string identifier)
        {
        }
    }

    /// <summary>The document the engine reads image files into and recognises (IEngine.CreateFRDocument).</summary>
    public interface FRDocument : IFRDocument
    {
    }

    /// <summary>The pages of a document.</summary>
    public interface FRPages
    {
        int Count { get; }

        FRPage this[int index] { get; }
    }

    /// <summary>A page of a document, with the layout that recognition found on it.</summary>
    public interface FRPage
    {
        ILayout Layout { get; }
    }

    /// <summary>Parameters of IFRDocument.Process.</summary>
    public interface DocumentProcessingParams
    {
        PageProcessingParams PageProcessingParams { get; }
    }

    public interface PageProcessingParams
    {
        RecognizerParams RecognizerParams { get; }
    }

    /// <summary>Recognition parameters of a document or a text block.</summary>
    public interface RecognizerParams
    {
        /// <summary>Sets the recognition languages by the engine's name for them, e.g. "Japanese,English".</summary>
        void SetPredefinedTextLanguage(string languageName);
    }

    /// <summary>Parameters of IFRDocument.Recognize.</summary>
    public interface SynthesisParamsForPage
    {
    }

    /// <summary>Parameters of IFRDocument.Recognize.</summary>
    public interface ObjectsExtractionParams
    {
    }

    /// <summary>Image preparation of IFRDocument.AddImageFile (the code passes none).</summary>
    public interface PrepareImageMode
    {
    }

    /// <summary>Page indices of IFRDocument.AddImageFile (the code passes none).</summary>
    public interface IIntsCollection
    {
    }
}
