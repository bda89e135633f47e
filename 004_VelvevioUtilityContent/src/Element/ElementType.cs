using System;


namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// 要素種別。
    /// Each kind has a bit of its own, and the masks are ORs of those bits. Section and Block carry
    /// one more bit each, so that they differ from SectionBit and BlockBit: their names are written
    /// to files with ToString. Bit 31 is kept for File and Head, which are only written as names.
    /// No [Flags]: Abstract shares None's 0, and a flags name would carry it ("Abstract, Section").
    /// </summary>
    public enum ElementType
    {
        None = 0,

        // ナビ・同期要素
        Begin = 1 << 0,
        End = 1 << 1,
        Text = 1 << 2,
        Audio = 1 << 3,
        Par = 1 << 4,
        Seq = 1 << 5,
        Image = 1 << 6,
        SectionBit = 1 << 7,
        BlockBit = 1 << 8,
        Section = SectionBit | 1 << 18,
        Block = BlockBit | 1 << 30,

        // スキップ可能要素
        Page = 1 << 9,
        Normal = 1 << 10,
        Front = 1 << 11,
        Special = 1 << 12,
        Note = 1 << 13,
        Noteref = 1 << 14,
        Prodnote = 1 << 15,
        Sidebar = 1 << 16,
        Annotation = 1 << 17,
        LineNumber = 1 << 19,
        PageNormal = Page | Normal,
        PageFront = Page | Front,
        PageSpecial = Page | Special,
        SubSkippables = Note | Noteref | Prodnote | Sidebar | Annotation | LineNumber,
        SkippableBit = Page | SubSkippables,
        Skippable = SkippableBit | Normal | Front | Special,

        // 構造要素
        Table = 1 << 20,
        Tr = 1 << 21,
        Td = 1 << 22,
        Frame = 1 << 23,
        List = 1 << 24,
        Li = 1 << 25,
        Boundary = 1 << 26,
        Br = 1 << 27,
        Paragraph = 1 << 28,
        Link = 1 << 29,
        File = 1 << 31,
        Head = File | Begin,

        // 別名
        TableRow = Tr,
        TableCell = Td,
        ListItem = Li,
        Ul = List,
        Foundation = Tr,
        Example = Td,
        Level = SectionBit,
        Header = SectionBit,
        Chapter = SectionBit,
        Content = SectionBit,
        BlockDisplay = BlockBit,
        Msg = BlockBit,
        Contents = Section | Block,
        LocationName = SkippableBit,
        SkippableExtendElement = Page,
        PageExtendElement = Page,
        NaviGroup = Page,
        NaviBlock = Section | Block | Page,
        // A paragraph whose skippable type is not classified yet (Epub3Analyzer).
        Abstract = None,

        // XML の構造
        HeaderConstractor = Table | Tr | Td,
        SectionHeader = Table,
        SectionInHeader = Tr,
        InInHeader = Td,
        GroupConstractor = List | Li,
        Group = List,
        InGroup = Li,
        SectionContents = Image,
    }
}
