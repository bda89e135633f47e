/*
 * Backs the table settings dialog: caption text and position, margin with unit choice, line
 * thickness, cell padding and wrap type. The writing direction set through IsVertical decides both
 * the wrap combo labels and the caption position labels. Those labels read as right and left in
 * vertical text and as up and down in horizontal text. Caption position and margin unit are each
 * one bool seen through a pair of opposite properties for radio buttons. Thickness and cell
 * padding are clamped to 0..999, and OK always accepts.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

using Velvevio.Controls.Browser;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
	public class SetTableViewModel : DialogViewModelBase
	{
		// 縦書き・横書き
		private bool						isVertical;

		/////////////////////////////////////////////////////////////////////////////////////////
		// インスタンス変数
		// キャプション
		protected string					caption					= string.Empty;
		/// <summary>
		/// True places the caption on the side labeled by PosUpRight, and false on the side labeled
		/// by PosDwnLeft.
		/// </summary>
		protected bool						isCaptionUp;
		/// <summary>
		/// One flag behind both IsMarginPixel and IsMarginEm; true means pixels.
		/// </summary>
		protected bool						isMarginPixel			= true;
		protected bool						isMarginCustom;
		protected double					margin;
		protected double					marginUp;
		protected double					marginDown;
		protected double					marginLeft;
		protected double					marginRight;
		protected int						lineThick				= 1;
		protected int						cellPadding				= 1;

		protected FloatEnum					selectedRotateType		= FloatEnum.None;

		/// <summary>
		/// Stays null until IsVertical is assigned.
		/// </summary>
		protected ObservableCollection<ComboBoxItem>	comboItemRotateTypeCollection;

		protected BaseCommand				okCommand;


		/////////////////////////////////////////////////////////////////////////////////////////
		// プロパティ
		/// <summary>
		/// キャプション位置
		/// </summary>
		public bool IsCaptionUp
		{
			get { return this.isCaptionUp; }
			set
			{
				this.isCaptionUp = value;
				this.OnPropertyChanged("IsCaptionUp");
			}
		}
		/// <summary>
		/// キャプション位置
		/// </summary>
		public bool IsCaptionDown
		{
			// Opposite view of isCaptionUp; setting either one changes both readings.
			get { return !this.isCaptionUp; }
			set
			{
				this.isCaptionUp = !value;
				this.OnPropertyChanged("IsCaptionDown");
			}
		}
		/// <summary>
		/// マージン単位（ピクセル）
		/// </summary>
		public bool IsMarginPixel
		{
			get { return this.isMarginPixel; }
			set
			{
				this.isMarginPixel = value;
				this.OnPropertyChanged("IsMarginPixel");
			}
		}
		/// <summary>
		/// マージン単位（em）
		/// </summary>
		public bool IsMarginEm
		{
			// Opposite view of isMarginPixel, for the em radio button.
			get { return !this.isMarginPixel; }
			set
			{
				this.isMarginPixel = !value;
				this.OnPropertyChanged("IsMarginEm");
			}
		}
		public bool IsMarginCustom
		{
			get { return this.isMarginCustom; }
			set
			{
				this.isMarginCustom = value;
				this.OnPropertyChanged("IsMarginCustom");
			}
		}



		/// <summary>
		///回り込みタイプ
		/// </summary>
		public int RotateType
		{
			get { return (int) this.selectedRotateType; }
			set
			{
				if ((int) this.selectedRotateType != value)
				{
					// 値域チェック
					if (Enum.IsDefined(typeof(FloatEnum), value))
					{
						// A number that FloatEnum does not define is ignored, and the old wrap
						// type stays.
						this.selectedRotateType = (FloatEnum) value;
					}

					// Raised even for a rejected value, so the combo box re-reads the kept type.
					this.OnPropertyChanged("RotateType");
				}
			}
		}
		/// <summary>
		/// 回り込みタイプ
		/// </summary>
		public FloatEnum SelectedRotateType
		{
			get { return this.selectedRotateType; }
			set
			{
				this.selectedRotateType = value;
				// Raises "RotateType" so the int-bound combo box follows changes made through the
				// enum.
				this.OnPropertyChanged("RotateType");
			}
		}

		/// <summary>
		/// [回り込みタイプ]ドロップダウン項目のコレクション
		/// </summary>
		public ObservableCollection<ComboBoxItem> ComboItemRotateType
		{
			get
			{
				return this.comboItemRotateTypeCollection;
			}
		}

		public bool IsVertical
		{
			get
			{
				return this.isVertical;
			}
			set
			{
				this.isVertical = value;

				var comboItemRotateTypeCollection = new ObservableCollection<ComboBoxItem>();

				// Vertical text labels Left and Right as wrapping below and above; horizontal text
				// labels them as wrapping right and left. The stored numbers are the same in both
				// cases.
				if (this.isVertical)
				{
					// [回り込みタイプ]Item作成 「回り込み無し」「下へ回り込み」「上へ回り込み」
					ComboBoxItem item = new ComboBoxItem((int)Velvevio.Controls.Browser.FloatEnum.None, Velvevio.Controls.Browser.FloatEnum.None.ToString(), Resources.SetImageDialogNoWrap);
					comboItemRotateTypeCollection.Add(item);

					item = new ComboBoxItem((int)Velvevio.Controls.Browser.FloatEnum.Left, Velvevio.Controls.Browser.FloatEnum.Left.ToString(), Resources.SetImageDialogWrapTheBottom);
					comboItemRotateTypeCollection.Add(item);

					item = new ComboBoxItem((int)Velvevio.Controls.Browser.FloatEnum.Right, Velvevio.Controls.Browser.FloatEnum.Right.ToString(), Resources.SetImageDialogGoesAroundTheUpper);
					comboItemRotateTypeCollection.Add(item);
				}
				else
				{
					// [回り込みタイプ]Item作成 「回り込み無し」「右へ回り込み」「左へ回り込み」
					ComboBoxItem item = new ComboBoxItem((int)Velvevio.Controls.Browser.FloatEnum.None, Velvevio.Controls.Browser.FloatEnum.None.ToString(), Resources.SetImageDialogNoWrap);
					comboItemRotateTypeCollection.Add(item);

					item = new ComboBoxItem((int)Velvevio.Controls.Browser.FloatEnum.Left, Velvevio.Controls.Browser.FloatEnum.Left.ToString(), Resources.SetImageDialogWrapAroundToTheRight);
					comboItemRotateTypeCollection.Add(item);

					item = new ComboBoxItem((int)Velvevio.Controls.Browser.FloatEnum.Right, Velvevio.Controls.Browser.FloatEnum.Right.ToString(), Resources.SetImageDialogWrapAroundToTheLeft);
					comboItemRotateTypeCollection.Add(item);
				}

				// Only the first assignment keeps its list; later assignments leave the first
				// direction's labels in place.
				if (this.comboItemRotateTypeCollection == null)
				{
					this.comboItemRotateTypeCollection = comboItemRotateTypeCollection;
				}
			}
		}

		public string PosUpRight
		{
			get
			{
				// With IsVertical true, this returns FigureCaptionPosition_Right; with false,
				// FigureCaptionPosition_Up.
				if (this.isVertical)
				{
					return Resources.FigureCaptionPosition_Right;
				}
				else
				{
					return Resources.FigureCaptionPosition_Up;
				}
			}
		}

		public string PosDwnLeft
		{
			get
			{
				// With IsVertical true, this returns FigureCaptionPosition_Left; with false,
				// FigureCaptionPosition_Down.
				if (this.isVertical)
				{
					return Resources.FigureCaptionPosition_Left;
				}
				else
				{
					return Resources.FigureCaptionPosition_Down;
				}
			}
		}

		public string Caption
		{
			get { return this.caption; }
			set { this.caption = value; }
		}

		/// <summary>
		/// 罫線太さ
		/// </summary>
		public int LineThick
		{
			get { return this.lineThick; }
			set
			{
				// Clamps to 0..999; for example, 1500 is stored as 999.
				if (value < 0) value = 0;
				if (999 < value) value = 999;

				this.lineThick = value;
				this.OnPropertyChanged("LineThick");
			}
		}
		/// <summary>
		/// セル余白
		/// </summary>
		public int CellPadding
		{
			get { return this.cellPadding; }
			set
			{
				// Same range as LineThick; for example, -3 is stored as 0 and 1000 as 999.
				if (value < 0) value = 0;
				if (999 < value) value = 999;

				this.cellPadding = value;
				this.OnPropertyChanged("CellPadding");
			}
		}

		public double Margin
		{
			get { return this.margin; }
			set
			{
				this.margin = value;
				this.OnPropertyChanged("Margin");
			}
		}
		public double MarginUp
		{
			get { return this.marginUp; }
			set
			{
				this.marginUp = value;
				this.OnPropertyChanged("MarginUp");
			}
		}
		public double MarginDown
		{
			get { return this.marginDown; }
			set
			{
				this.marginDown = value;
				this.OnPropertyChanged("MarginDown");
			}
		}
		public double MarginLeft
		{
			get { return this.marginLeft; }
			set
			{
				this.marginLeft = value;
				this.OnPropertyChanged("MarginLeft");
			}
		}
		public double MarginRight
		{
			get { return this.marginRight; }
			set
			{
				this.marginRight = value;
				this.OnPropertyChanged("MarginRight");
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
					// Created on first read and reused; CanOK always returns true, so OK is always
					// enabled.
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
