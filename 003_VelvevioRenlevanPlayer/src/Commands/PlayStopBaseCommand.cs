using Infragistics.Windows.Helpers;
using Velvevio.Renlevan.Player.Commons.Consts;
using Velvevio.Renlevan.Player.Commons.Constsntes;
using Velvevio.Renlevan.Player.Commons.Types;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.ViewModels;
using Velvevio.Renlevan.Player.Views;
using Velvevio.Models;
using Velvevio.RdtProducer.Library.Models;
using Velvevio.Utilities;
using Velvevio.Windows.Controls.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Player.Commands
{
    /// <summary>特別！停止と共に処理を行いませんがそんなこと無いコマンドです</summary>
    public class PlayStopBaseCommand : BaseCommand
    {
        public PlayStopBaseCommand() : this(null, null) { }

        /// <summary>
        /// The action takes no arguments, so the command parameter never reaches it.
        /// </summary>
        public PlayStopBaseCommand(SimpleAction execute, Predicate<object> can) : base(execute, can) { }

        /// <summary>
        /// Playback is stopped before the base action runs, so the action never starts while audio
        /// is still playing.
        /// </summary>
        public override void Execute(object parameter)
        {
            PlayerCommands.StopPlayerCommand.Execute(null);
            base.Execute(parameter);
        }
    }
}
