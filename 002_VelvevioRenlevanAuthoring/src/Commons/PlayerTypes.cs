// Types that the authoring tool shares with the player (003) and takes from it: the same classes,
// built once in the player's assembly.
global using MessageManager = Velvevio.Renlevan.Player.Commons.MessageManager;
global using CommonDialogUtils = Velvevio.Renlevan.Player.Commons.CommonDialogUtils;
global using TextAdorner = Velvevio.Renlevan.Player.Commons.TextAdorner;
global using ViewModelBase = Velvevio.Renlevan.Player.ViewModels.ViewModelBase;
global using SubWindowViewModelBase = Velvevio.Renlevan.Player.ViewModels.SubWindowViewModelBase;
global using SimpleAction = Velvevio.Renlevan.Player.Commands.SimpleAction;
