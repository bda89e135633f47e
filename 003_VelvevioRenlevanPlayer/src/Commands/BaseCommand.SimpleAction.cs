/*
 * Declares a parameterless void delegate that PlayStopBaseCommand takes as the action to run.
 */
using Infragistics.Windows.Controls;
using Velvevio.Renlevan.Player.Commons.Types;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.ViewModels;
using Velvevio.Renlevan.Player.Views;
using System.Windows;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Player.Commands
{
    public delegate void SimpleAction();
}
