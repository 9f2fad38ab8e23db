/*
 * Models a two-level tree of ports with address ranges, where Level 1 nodes are parents and Level
 * 2 nodes are their children, and keeps the check boxes of both levels in step. Setting IsChecked
 * on a parent copies the value down to every child; setting it on a child makes the parent recheck
 * itself, becoming checked while any child is checked. Callers must set Level and Parent, since
 * nothing here assigns them. The setters other than Level and Parent raise a change notification
 * for binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AddrDemo.APAddr
{
    public class APAddrPort : APAddrNpcBase
    {
        bool _IsChecked;
        public bool IsChecked
        {
            get { return this._IsChecked; }
            set
            {
                this.SetIsChecked(value, true, true);
            }
        }

        /// <summary>
        /// The early return on an unchanged value ends the recursion between parent and children
        /// and avoids duplicate notifications. Children are updated with updateParent false, so the
        /// parent is not re-evaluated once per child while it is pushing its own value down.
        /// </summary>
        void SetIsChecked(bool value, bool updateChildren, bool updateParent)
        {
            if (value == this._IsChecked)
            {
                return;
            }
            this._IsChecked = value;

            if (updateChildren && this.Level == 1)
            {
                foreach (APAddrPort child in this.Children)
                {
                    child.SetIsChecked(_IsChecked, true, false);
                }
            }

            if (updateParent && this.Level == 2 && this.Parent != null)
            {
                this.Parent.VerifyCheckState();
            }

            this.Npc("IsChecked");
        }

        /// <summary>
        /// Example: a parent with three checked children stays checked when one child is unchecked,
        /// and becomes unchecked only when the last checked child is cleared. It passes
        /// updateChildren false so that recomputing the parent never overwrites the children.
        /// </summary>
        void VerifyCheckState()
        {
            bool state = false;
            if (this.Children.Cast<APAddrPort>().Where(x => x.IsChecked).Count() > 0)
            {
                state = true;
            }
            else
            {
                state = false;
            }
            this.SetIsChecked(state, false, true);
        }

        APAddrPort _parent;
        public APAddrPort Parent
        {
            get { return this._parent; }
            set
            {
                this._parent = value;
            }
        }

        public int Level { get; set; }

        string _PortId;
        public string ID
        {
            get { return this._PortId; }
            set
            {
                this._PortId = value;
                this.Npc("ID");
            }
        }

        string _PortDesc;
        public string Desc
        {
            get { return this._PortDesc; }
            set
            {
                this._PortDesc = value;
                this.Npc("Desc");
            }
        }

        int _SBAStart;
        public int SBAStart
        {
            get { return this._SBAStart; }
            set
            {
                this._SBAStart = value;
                this.Npc("SBAStart");
            }
        }

        int _SBALength;
        public int SBALength
        {
            get { return this._SBALength; }
            set
            {
                this._SBALength = value;
                this.Npc("SBALength");
            }
        }

        /// <summary>
        /// The address just after the SBA range, e.g. SBAStart 16 and SBALength 8 give 24.
        /// </summary>
        public int AddrEnd
        {
            get
            {
                return this.SBAStart + this.SBALength;
            }
        }

        int _RBAStart;
        public int RBAStart
        {
            get { return this._RBAStart; }
            set
            {
                this._RBAStart = value;
                this.Npc("RBAStart");
            }
        }

        int _RBALength;
        public int RBALength
        {
            get { return this._RBALength; }
            set
            {
                this._RBALength = value;
                this.Npc("RBALength");
            }
        }

        List<APAddrPort> _Children;
        public List<APAddrPort> Children
        {
            get { return this._Children; }
            set
            {
                this._Children = value;
                this.Npc("Children");
            }
        }

        public APAddrPort()
        {
            this.Children = new List<APAddrPort>();
        }
    }
}
