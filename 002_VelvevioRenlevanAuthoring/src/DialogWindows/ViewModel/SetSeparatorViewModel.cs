/*
 * Backs the separator dialog: separator type, line thickness and color. The type has an int
 * property for the combo box and an enum property, both over one field and both raising
 * "SeparatorType". Each color change is sent at once through
 * TextEditCommands.SectionColorChangedCommand as an R, G, B int array, before the dialog is
 * accepted. OK is always enabled and simply accepts the dialog.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

using Velvevio.Controls.Browser;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
	public class SetSeparatorViewModel : DialogViewModelBase
	{
		/////////////////////////////////////////////////////////////////////////////////////////
		// インスタンス変数
		protected int						lineThick				= 1;

		/// <summary>
		/// Defaults to Single until a defined type is written.
		/// </summary>
		protected SeparatorAttrEnum			selectedSeparatorType	= SeparatorAttrEnum.Single;

		/// <summary>
		/// Built from SeparatorAttrEnum on the first read of ComboBoxItemSeparatorType and reused
		/// after that.
		/// </summary>
		protected ObservableCollection<ComboBoxItem>	comboItemSeparatorTypeCollection;

		/// <summary>
		/// Starts null and is created as black on the first read of SeparatorBorderColor. The
		/// setter writes into this brush, creating it first if it does not exist yet.
		/// </summary>
		protected SolidColorBrush			separatorBorderColor;

		protected BaseCommand				okCommand;


		/////////////////////////////////////////////////////////////////////////////////////////
		// プロパティ

		/// <summary>
		/// 仕切線タイプ
		/// </summary>
		public int SeparatorType
		{
			get { return (int)this.selectedSeparatorType; }
			set
			{
				// Writing the current value changes nothing and raises no notification.
				if ((int)this.selectedSeparatorType != value)
				{
					// 値域チェック
					if (System.Enum.IsDefined(typeof(SeparatorAttrEnum), value))
					{
						// A number that SeparatorAttrEnum does not define is ignored, and the old
						// type stays.
						this.selectedSeparatorType = (SeparatorAttrEnum)value;
					}

					// Raised even for a rejected value, so the combo box re-reads the kept type.
					this.OnPropertyChanged("SeparatorType");
				}
			}
		}

		/// <summary>
		/// 仕切線タイプ
		/// </summary>
		public SeparatorAttrEnum SelectedSeparatorType
		{
			get { return this.selectedSeparatorType; }
			set
			{
				this.selectedSeparatorType = value;
				// Raises "SeparatorType" so the int-bound combo box also updates.
				this.OnPropertyChanged("SeparatorType");
			}
		}

		/// <summary>
		/// [仕切線タイプ]ドロップダウン項目のコレクション
		/// </summary>
		public ObservableCollection<ComboBoxItem> ComboBoxItemSeparatorType
		{
			get
			{
				if (this.comboItemSeparatorTypeCollection == null)
				{
					this.comboItemSeparatorTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(SeparatorAttrEnum), false);
				}
				return this.comboItemSeparatorTypeCollection;
			}
		}

		/// <summary>
		/// 罫線太さ
		/// </summary>
		public int LineThick
		{
			get { return this.lineThick; }
			set
			{
				// Clamps to 0..999; for example, 1000 is stored as 999 and -1 as 0.
				if (value < 0) value = 0;
				if (999 < value) value = 999;

				this.lineThick = value;
				this.OnPropertyChanged("LineThick");
			}
		}

		/// <summary>
		/// 仕切線の色
		/// </summary>
		public System.Windows.Media.Color SeparatorBorderColor
		{
			get
			{
				if (this.separatorBorderColor == null)
				{
					// The hex round trip gives the same RGB as Colors.Black at full opacity.
					string strColor = System.Windows.Media.Colors.Black.R.ToString("X2") + System.Windows.Media.Colors.Black.G.ToString("X2") + System.Windows.Media.Colors.Black.B.ToString("X2");
					this.separatorBorderColor = new System.Windows.Media.SolidColorBrush(
						System.Windows.Media.Color.FromRgb(
							byte.Parse(strColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),	// 赤
							byte.Parse(strColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),	// 緑
							byte.Parse(strColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber)	// 青
						)
					);
				}
				return this.separatorBorderColor.Color;
			}
			set
			{
				if (this.separatorBorderColor == null)
				{
					this.separatorBorderColor = new System.Windows.Media.SolidColorBrush();
				}
				this.separatorBorderColor.Color = value;
				string strColor = value.R.ToString("X2") + value.G.ToString("X2") + value.B.ToString("X2");

				// Sent on every assignment, even when the color is unchanged; pure red sends {255,
				// 0, 0}, and alpha is not included.
				Commands.TextEditCommands.SectionColorChangedCommand.Execute(new int[] { value.R, value.G, value.B });

				this.OnPropertyChanged("SeparatorBorderColor");
			}
		}

		/// <summary>
		/// OK押下Command
		/// </summary>
		public BaseCommand OKCommand
		{
			get
			{
				if (this.okCommand == null)
				{
					this.okCommand = new BaseCommand(this.OnOK, this.CanOK);
				}
				return this.okCommand;
			}
		}


		/////////////////////////////////////////////////////////////////////////////////////////
		// 公開メソッド

		/// <summary>
		/// OK押下可能かチェックする
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		protected virtual bool CanOK(object parameter)
		{
			return true;
		}

		/// <summary>
		/// OK押下時の処理
		/// </summary>
		protected virtual void OnOK()
		{
			// No validation; pressing OK always accepts the dialog.
			base.DialogResult = true;
		}
	}
}
