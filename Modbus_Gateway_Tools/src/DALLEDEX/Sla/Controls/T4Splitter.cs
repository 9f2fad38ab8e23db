/*
 * A two-pane control whose template supplies a left grid, a splitter grid and a toggle button.
 * After a template is applied, the named parts are looked up and kept in a private holder that all
 * the event handlers share. The toggle appears only while the pointer is over the splitter.
 * Clicking it collapses the left grid to zero width, or restores it to LeftContentWidth.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DALLEDEX.Sla.Controls
{
    public class T4Splitter : Control
    {
        public static readonly DependencyProperty LeftContentProperty = DependencyProperty.Register("LeftContent", typeof(object), typeof(T4Splitter), new PropertyMetadata(null));
        public static readonly DependencyProperty RightContentProperty = DependencyProperty.Register("RightContent", typeof(object), typeof(T4Splitter), new PropertyMetadata(null));
        /// <summary>
        /// The default of 150 is the width the left grid gets back each time the toggle is
        /// unchecked.
        /// </summary>
        public static readonly DependencyProperty LeftContentWidthProperty = DependencyProperty.Register("LeftContentWidth", typeof(double), typeof(T4Splitter), new PropertyMetadata((double)150));
        /// <summary>
        /// This holder is empty until OnApplyTemplate runs; the handlers are attached only then, so
        /// they never see it unfilled.
        /// </summary>
        private CPri Pri = new CPri();
        public T4Splitter()
        {
            // Makes WPF resolve the default style, and with it the template holding the named
            // parts, by this control's type.
            this.DefaultStyleKey = typeof(T4Splitter);
        }
        #region 依赖属性    
        public object LeftContent
        {
            get { return this.GetValue(LeftContentProperty); }
            set { this.SetValue(LeftContentProperty, value); }
        }
        public object RightContent
        {
            get { return this.GetValue(RightContentProperty); }
            set { this.SetValue(RightContentProperty, value); }
        }
        public double LeftContentWidth
        {
            get { return (double)this.GetValue(LeftContentWidthProperty); }
            set { this.SetValue(LeftContentWidthProperty, value); }
        }
        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.InitTemplateParts();
        }
        private void InitTemplateParts()
        {
            // The template must provide all three parts with these exact types. A missing or
            // mistyped part becomes null through the as casts, and the subscriptions below then
            // throw.
            this.Pri.TogDirection =this.GetTemplateChild("TogDirection") as ToggleButton;
            this.Pri.GrdLeft = this.GetTemplateChild("GrdLeft") as Grid;
            this.Pri.GrdSplitter = this.GetTemplateChild("GrdSplitter") as Grid;

            this.Pri.TogDirection.Click += new RoutedEventHandler(TogDirection_Click);

            this.Pri.GrdSplitter.MouseEnter += new MouseEventHandler(T4Splitter_MouseEnter);
            this.Pri.GrdSplitter.MouseLeave += new MouseEventHandler(T4Splitter_MouseLeave);
        }

        void T4Splitter_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hiding the button on leave means it can only be clicked while the pointer hovers
            // over the splitter.
            this.Pri.TogDirection.Visibility = Visibility.Collapsed;
        }

        void T4Splitter_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Pri.TogDirection.Visibility = Visibility.Visible;
        }

        void TogDirection_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as checked. Checked sets the left grid to width 0; unchecked
            // sets it to LeftContentWidth, for example 150 by default. Changing LeftContentWidth
            // while the pane is collapsed takes effect only on the next uncheck.
            if ((sender as ToggleButton).IsChecked ?? true)
                this.Pri.GrdLeft.Width = 0;
            else
                this.Pri.GrdLeft.Width = this.LeftContentWidth;
        }
        /// <summary>
        /// Holds references to the template parts so the handlers can reach them without looking
        /// them up again.
        /// </summary>
        private class CPri
        {
            public ToggleButton TogDirection;
            public Grid GrdLeft;
            public Grid GrdSplitter;
        }
    }
}
