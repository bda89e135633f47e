/*
 * Image is a Figure variant that carries source, size, size unit and alternative text, and
 * converts them to and from the value lists exchanged with page scripts. GetJSParamSub renders
 * width and height as CSS length strings such as "120px". SetJSParamSub parses those strings back,
 * and falls back to raw size values when the style strings are empty. Width and height share one
 * SizeUnit, which is taken from the height.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser
    {
        public class Image : Figure
        {
            public Image()
                : base()
            {
                this.Init();
            }

            public string Src { get; set; }
            public int Height { get; set; }
            public int Width { get; set; }
            public string SizeUnit { get; set; }
            public string AltText { get; set; }
            public string AltID { get; set; }

            public short TtsType { get; set; }

            /// <summary>
            /// An image without a source counts as empty.
            /// </summary>
            public override bool IsEmpty
            {
                get { return string.IsNullOrEmpty(this.Src); }
            }

            protected override void InitSub()
            {
                this.Src = string.Empty;
                this.Width = 0;
                this.Height = 0;
                this.SizeUnit = string.Empty;
                this.AltText = string.Empty;
                this.AltID = string.Empty;
            }

            /// <summary>
            /// The argument must be an Image, since any other Figure subtype makes the casts throw
            /// InvalidCastException; a null argument leaves this instance unchanged.
            /// </summary>
            protected override void SetSub(Figure image)
            {
                if (image != null)
                {
                    this.Src = ((Image)image).Src;
                    this.Width = ((Image)image).Width;
                    this.Height = ((Image)image).Height;
                    this.SizeUnit = ((Image)image).SizeUnit;
                    this.AltText = ((Image)image).AltText;
                    this.AltID = ((Image)image).AltID;
                }
            }

            /// <summary>
            /// Appends src, width, height, alt text and alt id in that order. A size of 0 or less
            /// is sent as an empty string: Height 120 with unit "px" gives "120px", and Height 0
            /// gives "".
            /// </summary>
            protected override void GetJSParamSub(List<JSValue> jsvalue)
            {
                string height = string.Empty;

                if (this.Height > 0)
                {
                    height = string.Format("{0}{1}", this.Height, this.SizeUnit);
                }

                string width = string.Empty;

                if (this.Width > 0)
                {
                    width = string.Format("{0}{1}", this.Width, this.SizeUnit);
                }

                string altText = string.Empty;
                // A null alt text or alt id is sent as an empty string.
                if (!string.IsNullOrEmpty(this.AltText))
                {
                    altText = this.AltText;
                }
                string altid = string.Empty;
                if (!string.IsNullOrEmpty(this.AltID))
                {
                    altid = this.AltID;
                }

                jsvalue.Add(this.Src);
                jsvalue.Add(width);
                jsvalue.Add(height);
                jsvalue.Add(altText);
                jsvalue.Add(altid);
            }

            /// <summary>
            /// values[0] and values[1] are the height and width style strings, values[2] and
            /// values[3] are the fallback height and width, and values[4] to values[6] are src, alt
            /// text and alt id.
            /// </summary>
            protected override void SetJSParamSub(List<object> values)
            {
                var height = (string)values[0];

                // With an empty style height, an int fallback is taken as pixels. A string
                // fallback has its non-digits stripped and is taken as a percentage, so "40%"
                // gives 40 and "%".
                if (string.IsNullOrEmpty(height))
                {
                    if (values[2].GetType() == typeof(int))
                    {
                        this.Height = (int)values[2];
                        this.SizeUnit = "px";
                    }
                    else
                    {
                        this.Height = int.Parse(Regex.Replace((string)values[2], "[^\\d]", string.Empty));
                        this.SizeUnit = "%";
                    }
                }
                else
                {
                    // The digits give the number and the rest of the string gives the unit, so
                    // "120px" yields Height 120 and SizeUnit "px".
                    this.Height = int.Parse(Regex.Replace(height, "[^\\d]", string.Empty));
                    this.SizeUnit = height.Replace(this.Height.ToString(), string.Empty);
                }

                var width = (string)values[1];

                // The width fallback is read only when both style strings are empty; with a style
                // height but no style width, Width keeps its current value.
                if (string.IsNullOrEmpty(width))
                {
                    if (string.IsNullOrEmpty(height))
                    {
                        if (values[3].GetType() == typeof(int))
                        {
                            this.Width = (int)values[3];
                        }
                        else
                        {
                            this.Width = int.Parse(Regex.Replace((string)values[3], "[^\\d]", string.Empty));
                        }
                    }
                }
                else
                {
                    // Only the number is kept here; SizeUnit stays as it was set from the height.
                    this.Width = int.Parse(Regex.Replace(width, "[^\\d]", string.Empty));
                }

                this.Src = (string)values[4];
                this.AltText = (string)values[5];
                this.AltID = (string)values[6];
            }
        }
    }
}
