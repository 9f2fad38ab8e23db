/*
 * A WPF drop-down control for picking several items at once. DropDownDataList supplies items with
 * Id and Desc, and Ids holds the chosen ids as a comma-separated string. The text block shows the
 * Desc of each chosen id. The popup lists one checkable wrapper per item, and ticking a wrapper
 * rewrites Ids, which in turn refreshes the text. Every sync step does nothing until
 * OnApplyTemplate has stored the template parts and set TemplateApplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using CheckComboBox.DalvoZa;
using System.Windows.Input;
using LogToFile;

namespace Demo
{
    [TemplatePart(Name = "Part_GrdDropDown", Type = typeof(Grid))]
    [TemplatePart(Name = "Part_BtnDropDown", Type = typeof(Button))]
    [TemplatePart(Name = "Part_PopDropDown", Type = typeof(Popup))]
    [TemplatePart(Name = "Part_TxtDropDown", Type = typeof(TextBlock))]
    [TemplatePart(Name = "Part_LstsDropDown", Type = typeof(ListBox))]
    public class APMultiSelectBox : Control
    {
        /// <summary>
        /// Assigning a new item list rebuilds the popup rows from it, using the current Ids for
        /// their checked state.
        /// </summary>
        public static readonly DependencyProperty DropDownDataListProperty = DependencyProperty.Register("DropDownDataList", typeof(IEnumerable<IAPMsbDropDownData>), typeof(APMultiSelectBox), new PropertyMetadata(null, DropDownDataList_Changed));
        public IEnumerable<IAPMsbDropDownData> DropDownDataList
        {
            get { return (IEnumerable<IAPMsbDropDownData>)GetValue(DropDownDataListProperty); }
            set { SetValue(DropDownDataListProperty, value); }
        }
        private static void DropDownDataList_Changed(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            (s as APMultiSelectBox).SyncDropDownDataList2LstsDropDown();
        }

        /// <summary>
        /// Ids is matched against item ids after trimming and ignoring case. A change here only
        /// refreshes the text and does not rebuild the rows.
        /// </summary>
        public static readonly DependencyProperty IdsProperty = DependencyProperty.Register("Ids", typeof(string), typeof(APMultiSelectBox), new PropertyMetadata(null, Ids_Changed));
        public string Ids
        {
            get { return (string)GetValue(IdsProperty); }
            set { SetValue(IdsProperty, value); }
        }
        private static void Ids_Changed(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            (s as APMultiSelectBox).SyncIds2TxtDropDown();
        }

        /// <summary>
        /// True disables the drop-down button and stops grid clicks from opening the popup.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(APMultiSelectBox), new PropertyMetadata(false, IsReadOnly_Changed));
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
        private static void IsReadOnly_Changed(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            (s as APMultiSelectBox).SyncIsReadOnly2Status();
        }

        /// <summary>
        /// Holds the parts found in the template. TemplateApplied guards the sync methods, because
        /// property callbacks can fire before any template exists.
        /// </summary>
        class CPri
        {
            public bool TemplateApplied;
            public Grid PART_GrdDropDown;
            public Button PART_BtnDropDown;
            public TextBlock PART_TxtDropDown;
            public Popup PART_PopDropDown;
            public ListBox PART_LstsDropDown;
        }
        CPri Pri = new CPri();

        public APMultiSelectBox()
        {
            DefaultStyleKey = typeof(APMultiSelectBox);
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Pri.TemplateApplied = false;
            // Each part is looked up under two casings of its name, and the first one found is
            // used.
            Pri.PART_GrdDropDown = (GetTemplateChild("Part_GrdDropDown") ?? GetTemplateChild("PART_GrdDropDown")) as Grid;
            Pri.PART_BtnDropDown = (GetTemplateChild("Part_BtnDropDown") ?? GetTemplateChild("PART_BtnDropDown")) as Button;
            Pri.PART_PopDropDown = (GetTemplateChild("Part_PopDropDown") ?? GetTemplateChild("PART_PopDropDown")) as Popup;
            Pri.PART_TxtDropDown = (GetTemplateChild("Part_TxtDropDown") ?? GetTemplateChild("PART_TxtDropDown")) as TextBlock;
            Pri.PART_LstsDropDown = (GetTemplateChild("Part_LstsDropDown") ?? GetTemplateChild("PART_LstsDropDown")) as ListBox;
            // The flag is set only after every lookup, so the syncs below see the parts, and the
            // events are hooked last.
            Pri.TemplateApplied = true;
            SyncIsReadOnly2Status();
            SyncIds2TxtDropDown();
            SyncDropDownDataList2LstsDropDown();
            InitEvents();
        }

        void SyncIsReadOnly2Status()
        {
            if (Pri.TemplateApplied)
            {
                SyncIsReadOnly2Status_Sub();
            }
        }
        void SyncIsReadOnly2Status_Sub()
        {
            Pri.PART_BtnDropDown.IsEnabled = !IsReadOnly;
        }

        void SyncIds2TxtDropDown()
        {
            if (Pri.TemplateApplied)
            {
                SyncIds2TxtDropDown_Sub();
            }
        }
        void SyncIds2TxtDropDown_Sub()
        {
            // The trimmed raw Ids is the fallback text when either Ids or the item list is null.
            string sv = (Ids ?? "").Trim();
            if ((Ids != null) && (DropDownDataList != null))
            {
                // Example: Ids " a,B " with items (Id "A", Desc "Alpha") and (Id "b", Desc "Beta")
                // gives "Alpha,Beta". An id that matches no item contributes an empty name, so
                // "x,a" shows ",Alpha".
                var t1 = Ids.Split(',').Select(x => new { x, xId = (x ?? "").Trim() }).
                    Select(c => new { CurData = c, xName = DropDownDataList.Select(y => new { y1 = y, yId = (y.Id ?? "").Trim() }).
                    Select(i => new { i1 = i, yName = (i.y1.Desc ?? "").Trim() }).
                    Where(i => i.i1.yId.ToUpper() == c.xId.ToUpper()).Select(p => p.yName).FirstOrDefault() ?? "" }).Select(c => c.xName).ToList();
                sv = String.Join(",", t1);
            }
            Pri.PART_TxtDropDown.Text = sv;
        }

        void SyncDropDownDataList2LstsDropDown()
        {
            if (Pri.TemplateApplied)
            {
                SyncDropDownDataList2LstsDropDown_Sub();
            }
        }
        void SyncDropDownDataList2LstsDropDown_Sub()
        {
            // With no item list, the rows are left empty.
            var xd1 = new List<CDropDownDataEx>();
            if (DropDownDataList != null)
            {
                // A row is checked when some trimmed id in Ids equals its trimmed Id, ignoring
                // case. FirstOrDefault returns the split string itself, which is never null, so
                // the test only checks that a match exists.
                string[] IdArray = (Ids ?? "").Trim().Split(',');
                xd1 = DropDownDataList.Select(x => new { x, Id = (x.Id ?? "").Trim() }).Select(c => new CDropDownDataEx
                {
                    IsChecked = IdArray.Select(y => new { y1 = y, yId = (y ?? "").Trim() }).
                            Where(x => c.Id.ToUpper() == x.yId.ToUpper()).Select(x => x.y1).FirstOrDefault() != null,
                    LinkedData = c.x
                }).ToList();
                foreach (var x in xd1)
                {
                    // Each row's handler rebuilds Ids from the rows currently shown, in list order
                    // rather than click order. For example, with items A, B and C, ticking C and
                    // then A gives "A,C". The Ids written are the items' untrimmed Id values.
                    x.PropertyChanged += (s1, e1) =>
                    {
                        if (e1.PropertyName.ToUpper() == "IsChecked".ToUpper())
                        {
                            var IdList = (Pri.PART_LstsDropDown.ItemsSource as List<CDropDownDataEx>).Where(x1 => x1.IsChecked).Select(x1 => x1.LinkedData.Id).ToList();
                            Ids = String.Join(",", IdList);
                            SyncIds2TxtDropDown();
                        }
                    };
                }
            }
            // New wrappers are created on every sync, so checked state always comes from Ids and
            // not from earlier rows.
            Pri.PART_LstsDropDown.ItemsSource = null;
            Pri.PART_LstsDropDown.ItemsSource = xd1;
        }

        void InitEvents()
        {
            // Removing each handler before adding it keeps a single subscription when the template
            // is applied more than once.
            Pri.PART_GrdDropDown.PreviewMouseLeftButtonUp -= PART_GrdDropDown_PreviewMouseLeftButtonUp;
            Pri.PART_GrdDropDown.PreviewMouseLeftButtonUp += PART_GrdDropDown_PreviewMouseLeftButtonUp;
            Pri.PART_BtnDropDown.Click -= PART_BtnDropDown_Click;
            Pri.PART_BtnDropDown.Click += PART_BtnDropDown_Click;
            Pri.PART_PopDropDown.Opened -= PART_PopDropDown_Opened;
            Pri.PART_PopDropDown.Opened += PART_PopDropDown_Opened;
            Pri.PART_PopDropDown.Closed -= PART_PopDropDown_Closed;
            Pri.PART_PopDropDown.Closed += PART_PopDropDown_Closed;
        }
        void PART_GrdDropDown_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsReadOnly)
            {
                Pri.PART_PopDropDown.IsOpen = true;
            }
        }
        /// <summary>
        /// This does not check IsReadOnly, because the button is disabled while read-only is on.
        /// </summary>
        void PART_BtnDropDown_Click(object sender, RoutedEventArgs e)
        {
            Pri.PART_PopDropDown.IsOpen = true;
        }
        /// <summary>
        /// The rows are rebuilt on every open so they match the current Ids and item list.
        /// </summary>
        void PART_PopDropDown_Opened(object sender, EventArgs e)
        {
            SyncDropDownDataList2LstsDropDown();
        }
        void PART_PopDropDown_Closed(object sender, EventArgs e)
        {
            // Closing drops the rows, and their handlers go with them. The next open builds fresh
            // ones.
            Pri.PART_LstsDropDown.ItemsSource = null;
        }

        /// <summary>
        /// Pairs an item with its checked flag for the popup rows.
        /// </summary>
        public class CDropDownDataEx : System.ComponentModel.INotifyPropertyChanged
        {
            private bool _IsChecked;
            public bool IsChecked
            {
                get { return _IsChecked; }
                set
                {
                    // The event is raised on every set, even when the value is unchanged, so the
                    // owner rewrites Ids each time.
                    _IsChecked = value;
                    Npc("IsChecked");
                }
            }

            public IAPMsbDropDownData LinkedData { get; set; }

            // 公共事件
            public event PropertyChangedEventHandler PropertyChanged;

            void Npc(string PN)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(PN));
            }
        }
    }
}
