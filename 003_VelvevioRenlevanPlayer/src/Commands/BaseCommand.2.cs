using Infragistics.Windows.Controls;
using Infragistics.Windows.Helpers;
using Velvevio.Renlevan.Player.Commands.Base;
using Velvevio.Renlevan.Player.Commons.Consts;
using Velvevio.Renlevan.Player.Commons.Constsntes;
using Velvevio.Renlevan.Player.Commons.Types;
using Velvevio.Renlevan.Player.Controls;
using Velvevio.Renlevan.Player.Controls.MegTxtList;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.ViewModels;
using Velvevio.Renlevan.Player.Views;
using Velvevio.Models;
using Velvevio.RdtProducer.Library.Models;
using Velvevio.Utilities;
using Velvevio.Windows.Controls.Wpf;
using System.Windows;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Player.Commands
{
    /// <summary>
    /// Parameterless action used by BaseCommand and PlayStopBaseCommand; the command parameter is
    /// never passed to it.
    /// </summary>
    public delegate void SimpleAction();
}
