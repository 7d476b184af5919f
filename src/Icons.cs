namespace OBVANIA.Net.Tester
{
    /// <summary>
    /// Indexes in the IconList that the main window shares with the explorer and the script
    /// editors. The numbers are fixed by UIElementNode, the explorer's nodes, which use 33 to 37,
    /// and the script editor's DummyNode, TrueNode, FalseNode and LoopNode (32, 38, 39, 40).
    /// </summary>
    public enum Icons
    {
        Windows = 0,
        Button = 1,
        CheckBox = 2,
        SelectList = 3,
        FormTextBox = 4,
        ListItem = 5,
        ProgrammingFile = 6,
        Referal = 9,
        AssemblyGroup = 13,
        OriginalFileRestore = 16,
        RadioButton = 19,
        OriginalFile = 20,
        Tab = 23,
        TextFile = 24,
        Property = 28,
        TreeView = 29
    }
}
