/*
 * Backs the frame settings dialog: line type, wrap type, line thickness, margin and padding with
 * unit choices, and border color, exposed as bindable properties. Line type and wrap type each
 * have an int property for the combo box and an enum property for code. Each pair shares one field
 * and raises the int property's name, so a write through either one refreshes the binding. The
 * wrap combo list depends on the writing direction and exists only after IsVertical has been set.
 * OK accepts the dialog only when a double line is at least 3 thick.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

using Velvevio.Controls.Browser;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
	public class SetFrameViewModel : DialogViewModelBase
	{
		/////////////////////////////////////////////////////////////////////////////////////////
		// インスタンス変数
		protected int						lineThick				= 1;
		/// <summary>
		/// One flag behind both IsMarginPixel and IsMarginEm; true means pixels, false means em.
		/// </summary>
		protected bool						isMarginPixel			= true;
		protected bool						isMarginCustom;
		protected double					margin;
		protected double					marginUp;
		protected double					marginDown;
		protected double					marginLeft;
		protected double					marginRight;
		/// <summary>
		/// One flag behind both IsPaddingPixel and IsPaddingEm; true means pixels, false means em.
		/// </summary>
		protected bool						isPaddingPixel			= true;
		protected bool						isPaddingCustom;
		protected double					padding;
		protected double					paddingUp;
		protected double					paddingDown;
		protected double					paddingLeft;
		protected double					paddingRight;
		protected FrameLineAttrEnum			selectedLineType		= FrameLineAttrEnum.Solid;
		protected FloatEnum					selectedRotateType		= FloatEnum.None;
		/// <summary>
		/// Starts as a brush instance, so FrameBorderColor's setter can write into it directly.
		/// </summary>
		protected SolidColorBrush			frameBorderColor		= new SolidColorBrush();

		/// <summary>
		/// Built from FrameLineAttrEnum on the first read of ComboBoxItemLineType and reused after
		/// that.
		/// </summary>
		protected ObservableCollection<ComboBoxItem>	comboItemLineTypeCollection;
		/// <summary>
		/// Stays null until IsVertical is assigned.
		/// </summary>
		protected ObservableCollection<ComboBoxItem>	comboItemRotateTypeCollection;

		protected BaseCommand				okCommand;

		// 縦書き・横書き
		private bool isVertical;

		/////////////////////////////////////////////////////////////////////////////////////////
		// プロパティ
		/// <summary>
		/// 罫線タイプ
		/// </summary>
		public int LineType
		{
			get { return (int) this.selectedLineType; }
			set
			{
				// Writing the current value does nothing and raises no notification.
				if ((int) this.selectedLineType != value)
				{
					// 値域チェック
					if (Enum.IsDefined(typeof(FrameLineAttrEnum), value))
					{
						// A number that FrameLineAttrEnum does not define is ignored, and the
						// previous type is kept.
						this.selectedLineType = (FrameLineAttrEnum) value;
					}

					// Raised even when the value was rejected, so the bound combo box re-reads the
					// kept type.
					this.OnPropertyChanged("LineType");
				}
			}
		}
		/// <summary>
		/// 罫線タイプ
		/// </summary>
		public FrameLineAttrEnum SelectedLineType
		{
			get { return this.selectedLineType; }
			set
			{
				this.selectedLineType = value;
				// Raises "LineType" rather than this property's name, so the combo box bound to
				// the int property updates as well.
				this.OnPropertyChanged("LineType");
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
						// Undefined FloatEnum numbers are ignored, as in LineType.
						this.selectedRotateType = (FloatEnum) value;
					}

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
		/// [罫線タイプ]ドロップダウン項目のコレクション
		/// </summary>
		public ObservableCollection<ComboBoxItem> ComboBoxItemLineType
		{
			get
			{
				if (this.comboItemLineTypeCollection == null)
				{
					this.comboItemLineTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(FrameLineAttrEnum), false);
				}
				return this.comboItemLineTypeCollection;
			}
		}
		/// <summary>
		/// [回り込みタイプ]ドロップダウン項目のコレクション
		/// </summary>
		public ObservableCollection<ComboBoxItem> ComboItemRotateType
		{
			get
			{
				// Returns null if IsVertical has never been set.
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

				// The same FloatEnum values are stored in both modes. In vertical writing, Left
				// and Right are labeled as wrapping below and above; in horizontal writing, as
				// wrapping right and left.
				if ( this.isVertical )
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

				// Only the first assignment stores its list. A later assignment builds a list that
				// is not kept, so the labels follow the first writing direction set.
				if (this.comboItemRotateTypeCollection == null)
				{
					this.comboItemRotateTypeCollection = comboItemRotateTypeCollection;
				}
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
				// Clamps to 0..999; for example, 1200 is stored as 999 and -5 as 0, and the
				// clamped value is what gets notified.
				if (value < 0) value = 0;
				if (999 < value) value = 999;

				this.lineThick = value;
				this.OnPropertyChanged("LineThick");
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
			// Inverse view of isMarginPixel, so two radio buttons can bind to one flag; setting
			// either one changes both readings.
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
		/// パディング単位（ピクセル）
		/// </summary>
		public bool IsPaddingPixel
		{
			get { return this.isPaddingPixel; }
			set
			{
				this.isPaddingPixel = value;
				this.OnPropertyChanged("IsPaddingPixel");
			}
		}
		/// <summary>
		/// パディング単位（em）
		/// </summary>
		public bool IsPaddingEm
		{
			// Inverse view of isPaddingPixel, in the same way as the margin unit pair.
			get { return !this.isPaddingPixel; }
			set
			{
				this.isPaddingPixel = !value;
				this.OnPropertyChanged("IsPaddingEm");
			}
		}
		public bool IsPaddingCustom
		{
			get { return this.isPaddingCustom; }
			set
			{
				this.isPaddingCustom = value;
			}
		}
		public double Padding
		{
			get { return this.padding; }
			set
			{
				this.padding = value;
				this.OnPropertyChanged("Padding");
			}
		}
		public double PaddingUp
		{
			get { return this.paddingUp; }
			set
			{
				this.paddingUp = value;
				this.OnPropertyChanged("PaddingUp");
			}
		}
		public double PaddingDown
		{
			get { return this.paddingDown; }
			set
			{
				this.paddingDown = value;
				this.OnPropertyChanged("PaddingDown");
			}
		}
		public double PaddingLeft
		{
			get { return this.paddingLeft; }
			set
			{
				this.paddingLeft = value;
				this.OnPropertyChanged("PaddingLeft");
			}
		}
		public double PaddingRight
		{
			get { return this.paddingRight; }
			set
			{
				this.paddingRight = value;
				this.OnPropertyChanged("PaddingRight");
			}
		}
		/// <summary>
		/// 罫線の色
		/// </summary>
		public System.Windows.Media.Color FrameBorderColor
		{
			get
			{
				// Reached only if the field has been set to null, since it starts as a brush.
				if (this.frameBorderColor == null)
				{
					// Formats Colors.Black's channels as two-digit hex and parses them back, which
					// gives the same RGB as Colors.Black at full opacity.
					string strColor = System.Windows.Media.Colors.Black.R.ToString("X2") + System.Windows.Media.Colors.Black.G.ToString("X2") + System.Windows.Media.Colors.Black.B.ToString("X2");
					this.frameBorderColor = new System.Windows.Media.SolidColorBrush(
						System.Windows.Media.Color.FromRgb(
							byte.Parse(strColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),	// 赤
							byte.Parse(strColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),	// 緑
							byte.Parse(strColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) //	青
						)
					);
				}
				// Hands out the brush's Color value; the brush itself is not exposed.
				return this.frameBorderColor.Color;
			}
			set
			{
				// Writes into the existing brush, so the field must be non-null when the setter
				// runs.
				this.frameBorderColor.Color = value;
				string strColor = value.R.ToString("X2") + value.G.ToString("X2") + value.B.ToString("X2");
				this.OnPropertyChanged("FrameBorderColor");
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
					// Created on first read and reused; CanOK always returns true here, so OK is
					// always enabled.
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
			// 二重線で幅3未満の場合エラー
			if (this.SelectedLineType == FrameLineAttrEnum.Double && this.LineThick < 3)
			{
				// A double line of thickness 2 shows this warning and leaves DialogResult unset,
				// so the dialog stays open. Thickness 3, or any other line type, sets DialogResult
				// to true.
				MessageManager.Warning(Resources.MessageWarningBoxWidthThicknessSetsValuesMoreThan3);
			}
			else
			{
				base.DialogResult = true;
			}
		}

	}
}
