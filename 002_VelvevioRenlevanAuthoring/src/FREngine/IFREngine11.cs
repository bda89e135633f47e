/*
 * Declares COM interop views of an OCR engine's object model so that managed code can drive it.
 * IEngine creates documents and parameter objects, and IFRDocument takes image files and runs
 * processing on them. Results are read by following a layout to its blocks, then to table cells,
 * text, paragraphs and per-character boxes. Each interface is imported by its GUID and marked as a
 * type-equivalence identifier, so it matches same-identity types declared elsewhere. Each member
 * is routed by its DispId and carried out natively, and strings cross as BSTRs.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FREngine
{
            
    /// <summary>
    /// Start of the layout chain: Blocks yields the ILayoutBlocks collection, and each read of
    /// Width or Height goes to the native object.
    /// </summary>
    [ComImport]
    [Guid("12001056-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface ILayout
    {
        
            [DispId(2)] 
            ILayoutBlocks Blocks{[DispId(2)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get;}
            
            [DispId(15)] 
            int Width{[DispId(15)] [MethodImpl(MethodImplOptions.InternalCall)] get;}
            
            [DispId(16)] 
            int Height{[DispId(16)] [MethodImpl(MethodImplOptions.InternalCall)] get;}
            
		
    }
    
    /// <summary>
    /// Members carry no explicit values, so they number from zero in declaration order (TRT_Unknown
    /// 0, TRT_LinesBased 1, TRT_ColumnsBased 2); the engine sees only these integers, so members
    /// must keep their order.
    /// </summary>
    [TypeIdentifier("12000000-0000-1056-976e-008048d53ae3", "FREngine.ReadingTypeEnum")]
    public enum ReadingTypeEnum
    {
            TRT_Unknown,
            TRT_LinesBased,
            TRT_ColumnsBased,
    }

    /// <summary>
    /// ITextBlock.TextOrientation, IText.TextOrientation and IEngine.CreateTextOrientation all use
    /// this interface, so an object created by the engine can be filled in and then assigned
    /// through one of those setters.
    /// </summary>
    [ComImport]
    [Guid("120010A3-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface ITextOrientation
    {
        
            [DispId(4)] 
            ReadingTypeEnum ReadingType{[DispId(4)] [MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(4)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set;}
            
		
    }
    
    /// <summary>
    /// RecognizerParams and TextOrientation can be read or replaced, while Text only exposes the
    /// IText content; an IBlock reaches this view through GetAsTextBlock.
    /// </summary>
    [ComImport]
    [Guid("1200109E-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface ITextBlock : IBlock
    {
        
            [DispId(51)] 
            RecognizerParams RecognizerParams{[DispId(51)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [DispId(51)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.Interface)] set;}
            
            [DispId(52)] 
            IText Text{[DispId(52)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get;}
            
            [DispId(54)] 
            ITextOrientation TextOrientation{[DispId(54)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [DispId(54)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.Interface)] set;}
            
		
    }
    
    /// <summary>
    /// Its only member, Cells, leads to ITableCells, and each cell wraps another IBlock, so blocks
    /// can nest inside tables.
    /// </summary>
    [ComImport]
    [Guid("12001096-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface ITableBlock : IBlock
    {
        
            [DispId(52)] 
            ITableCells Cells{[DispId(52)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get;}
            
		
    }
    
        
    [ComImport]
    [Guid("12001097-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface ITableCell
    {
        
            /// <summary>
            /// Returns the general IBlock view, so a cell's content is read the same way as a
            /// top-level block: check Type, then convert with a GetAs method.
            /// </summary>
            [DispId(6)] 
            IBlock Block{[DispId(6)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get;}
            
		
    }
    
    /// <summary>
    /// The collections here share one pattern: Count gives the size, the DispId 0 indexer is the
    /// COM default member with its property name emitted as Element instead of Item, and inheriting
    /// IEnumerable lets foreach walk the native collection.
    /// </summary>
    [ComImport]
    [Guid("12001098-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface ITableCells : IEnumerable
    {
        [IndexerName("Element")]
            [DispId(0)] 
            ITableCell this[[In] int Index] {[DispId(0)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get;}
            
            [DispId(3)] 
            int Count{[DispId(3)] [MethodImpl(MethodImplOptions.InternalCall)] get;}
            
		
    }

    /// <summary>
    /// Same pattern as ITableCells, yielding IBlock items; typed access goes through GetAsTextBlock
    /// or GetAsTableBlock.
    /// </summary>
    [ComImport]
    [Guid("12001057-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface ILayoutBlocks : IEnumerable
    {
        [IndexerName("Element")]
            [DispId(0)] 
            IBlock this[[In] int Index] {[DispId(0)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get;}
            
            [DispId(3)] 
            int Count{[DispId(3)] [MethodImpl(MethodImplOptions.InternalCall)] get;}
            
		
    }

    [ComImport]
    [Guid("12001067-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface IParagraph
    {
        
            [DispId(9)] 
            string Text{[DispId(9)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get;}
            
            /// <summary>
            /// Returns nothing, so character data for Position can only come back through the
            /// ICharParams object passed in as Result, which the caller must create first, for
            /// example with IEngine.CreateCharParams.
            /// </summary>
            [DispId(11)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            void GetCharParams([In] Int32 Position, [In] [MarshalAs(UnmanagedType.Interface)] ICharParams Result);
            
		
    }
    
    [ComImport]
    [Guid("12001018-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface ICharParams
    {
        
            /// <summary>
            /// BaseLine is the only writable member; Left, Top, Right and Bottom are read-only box
            /// edges reported by the engine.
            /// </summary>
            [DispId(20)] 
            int BaseLine{[DispId(20)] [MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(20)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set;}
            
            [DispId(22)] 
            int Left{[DispId(22)] [MethodImpl(MethodImplOptions.InternalCall)] get;}
            
            [DispId(23)] 
            int Top{[DispId(23)] [MethodImpl(MethodImplOptions.InternalCall)] get;}
            
            [DispId(24)] 
            int Right{[DispId(24)] [MethodImpl(MethodImplOptions.InternalCall)] get;}
            
            [DispId(25)] 
            int Bottom{[DispId(25)] [MethodImpl(MethodImplOptions.InternalCall)] get;}
            
		
    }

    /// <summary>
    /// Each Create method hands back a native object typed for its purpose, and
    /// LoadPredefinedProfile passes a profile name as a BSTR.
    /// </summary>
    [ComImport]
    [Guid("12001031-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface IEngine
    {
        
            [DispId(19)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            DocumentProcessingParams CreateDocumentProcessingParams();
            
            [DispId(27)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            SynthesisParamsForPage CreateSynthesisParamsForPage();
            
            [DispId(29)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            ObjectsExtractionParams CreateObjectsExtractionParams();
            
            [DispId(48)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            ICharParams CreateCharParams();
            
            [DispId(56)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            FRDocument CreateFRDocument();
            
            [DispId(61)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            ITextOrientation CreateTextOrientation();
            [DispId(94)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            void LoadPredefinedProfile([In] [MarshalAs(UnmanagedType.BStr)] string ProfileName);
    }

    [ComImport]
    [Guid("1200103F-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface IFRDocument
    {
            /// <summary>
            /// Optional parameters default to null, so C# callers can omit them and the engine
            /// receives a null interface pointer; Recognize and AddImageFile follow the same rule.
            /// </summary>
            [DispId(2)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            void Process([In] [MarshalAs(UnmanagedType.Interface)] DocumentProcessingParams DocumentProcessingParams = null);

            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            void Recognize([In] [MarshalAs(UnmanagedType.Interface)] SynthesisParamsForPage SynthesisParamsForPage = null, [In] [MarshalAs(UnmanagedType.Interface)] ObjectsExtractionParams ExtractionParams = null);
            
            [DispId(14)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            void AddImageFile([In] [MarshalAs(UnmanagedType.BStr)] string ImageFileName, [In] [MarshalAs(UnmanagedType.Interface)] PrepareImageMode PrepareMode = null, [In] [MarshalAs(UnmanagedType.Interface)] IIntsCollection PageIndices = null);
            
            [DispId(19)] 
            FRPages Pages{[DispId(19)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get;}
            
            [DispId(24)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            void Close();
    }

    [ComImport]
    [Guid("12001011-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface IBlock
    {
        
            [DispId(2)] 
            BlockTypeEnum Type{[DispId(2)] [MethodImpl(MethodImplOptions.InternalCall)] get;}
            
            [DispId(10)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            ITextBlock GetAsTextBlock();
            
            [DispId(13)] 
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            ITableBlock GetAsTableBlock();
            

    }
    
        

    /// <summary>
    /// Values count from zero in declaration order, so BT_Text is 0, BT_Table is 2 and
    /// BT_AutoAnalysis is 9; the engine exchanges these integers, so members must keep their order.
    /// </summary>
    [TypeIdentifier("12000000-0000-1056-976e-008048d53ae3", "FREngine.BlockTypeEnum")]
    public enum BlockTypeEnum
    {
            BT_Text,
            BT_RasterPicture,
            BT_Table,
            BT_Barcode,
            BT_Checkmark,
            BT_CheckmarkGroup,
            BT_VectorPicture,
            BT_Separator,
            BT_SeparatorGroup,
            BT_AutoAnalysis,
    }

    /// <summary>
    /// Paragraphs lists the IParagraph items, and TextOrientation is a second, settable orientation
    /// alongside the one on ITextBlock.
    /// </summary>
    [ComImport]
    [Guid("1200109D-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface IText
    {
        
            [DispId(2)] 
            IParagraphs Paragraphs{[DispId(2)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get;}
            
            [DispId(4)] 
            ITextOrientation TextOrientation{[DispId(4)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [DispId(4)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.Interface)] set;}
            
		
    }

    /// <summary>
    /// Follows the same Count-plus-Element pattern, yielding IParagraph items.
    /// </summary>
    [ComImport]
    [Guid("1200106B-0000-1056-976E-008048D53AE3")]
    [TypeIdentifier]
    public interface IParagraphs : IEnumerable
    {
        [IndexerName("Element")]
            [DispId(0)] 
            IParagraph this[[In] int Index] {[DispId(0)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get;}
            
            [DispId(3)] 
            int Count{[DispId(3)] [MethodImpl(MethodImplOptions.InternalCall)] get;}
            
		
    }

}
