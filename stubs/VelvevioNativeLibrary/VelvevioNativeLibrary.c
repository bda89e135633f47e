/*
 * Stand-in for VelvevioNativeLibrary.dll, the maker's native library. The authoring tool (002) never
 * calls into it: CallWindowCommands and TextEditCommands only check that the file exists in the
 * current folder, and without it disable the separation, paste, TTS, recording and PDF import
 * separation dialogs and undo/redo. So this library exports nothing; the build makes it with gcc
 * under the name the code checks (VelvevioNativeLibrary.csproj).
 */
