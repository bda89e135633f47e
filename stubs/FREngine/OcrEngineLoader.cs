// Stand-in for the loader of the FREngine OCR engine (not served), which loads the engine with a
// licence serial number and hands out its IEngine. No engine is installed here and the serial that
// the authoring tool passes is a placeholder, so the loader refuses it, as the engine does for a
// serial it holds no licence for: the constructor throws, and ConverterOCR2Text.LoadEngine turns
// that into its engine-load error.
using System;
using FREngine;

namespace Velvevio.Renlevan.Authoring.Utility
{
    public class OcrEngineLoader : IDisposable
    {
        public OcrEngineLoader(string serialNumber)
        {
            throw new InvalidOperationException("The OCR engine holds no licence for serial number '" + serialNumber + "'.");
        }

        /// <summary>The loaded engine; none is ever loaded here.</summary>
        public IEngine Engine { get; private set; }

        /// <summary>Unloads the engine; with none loaded there is nothing to release.</summary>
        public void Dispose()
        {
        }
    }
}
