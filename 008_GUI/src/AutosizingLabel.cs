/*
 * A label that, while vertical autosizing is on, keeps its width and recomputes its client height
 * from the wrapped text. Setting the text, changing the bounds and painting all end in
 * AdjustHeight, which measures the text at the current client width and resizes only when the
 * height differs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public class AutosizingLabel : Label
{
        #region Properties

        private bool _VerticallyAutosize = false;

        [
        Category( "VerticallyAutosizingLabel" ),
        Description( "Set to true to activate vertically autosizing." ),
        DefaultValue( false ),
        ]
        public virtual bool VerticalAutoSize
        {
            get
            {
                return _VerticallyAutosize;
            }

            set
            {
                if ( _VerticallyAutosize != value )
                {
                    _VerticallyAutosize = value;

                    // Vertical autosizing and the built-in AutoSize would both set the size, so
                    // switching the former on turns AutoSize off; switching it off leaves AutoSize
                    // as it is.
                    if ( _VerticallyAutosize && AutoSize ) AutoSize = false;

                    AdjustHeight();
                }
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                base.Text = value;

                AdjustHeight();
            }
        }

        #endregion

        #region Overridden Events

        protected override void OnPaint( PaintEventArgs e )
        {
            base.OnPaint( e );

            AdjustHeight();
        }

        protected override void SetBoundsCore( int x, int y, int width, int height, BoundsSpecified specified )
        {
            base.SetBoundsCore( x, y, width, height, specified );

            AdjustHeight();
        }

        #endregion

        #region Methods

        internal virtual void AdjustHeight()
        {
            if ( VerticalAutoSize )
            {
                using ( Graphics g = CreateGraphics() )
                {
                    // Using the client width minus horizontal padding as the layout width makes
                    // long text wrap, so the height grows with the number of lines.
                    SizeF sizef = g.MeasureString( Text, Font, ClientSize.Width - Padding.Horizontal,
                        StringFormat.GenericDefault );

                    // Example: text measuring 27.3 px high with vertical padding 6 gives 28 + 6 +
                    // 10 = 44. The inequality check matters because SetClientSizeCore leads back
                    // into SetBoundsCore, which calls this method again; on that pass the heights
                    // already match and nothing is resized.
                    int _y = ( int ) Math.Ceiling( sizef.Height ) + Padding.Vertical + 10;
                    if( ClientSize.Height != _y )
                        SetClientSizeCore( ClientSize.Width, _y);
                }
            }
        }

        #endregion
}
