using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Brarovo.Plugin.DiscountSystem
{
    /// <summary>
    /// Shows the discount places as a tree by ParentId, a check box for each place with its own
    /// state. Checking or unchecking a place does the same to the places under it, and each place
    /// above it shows Checked, Unchecked or, when its children differ, Indeterminate.
    /// </summary>
    public class DiscountPlacesPanel : FlowLayoutPanel
    {
        private const int Indent = 20;
        private bool updating;

        public DiscountPlacesPanel()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
            BorderStyle = BorderStyle.FixedSingle;
        }

        public void SetData(List<DiscountPlace> places)
        {
            SuspendLayout();
            Controls.Clear();
            // A place whose parent is not in the list is a root.
            AddPlaces(places, places.Where(p => !places.Any(q => q.PlaceId == p.ParentId)), 0);
            ResumeLayout();
        }

        /// <summary>Every place, with the state the user gave it.</summary>
        public List<DiscountPlace> GetData()
        {
            return CheckBoxes.Select(c =>
            {
                var place = (DiscountPlace)c.Tag;
                place.Included = c.CheckState;
                return place;
            }).ToList();
        }

        private IEnumerable<CheckBox> CheckBoxes
        {
            get { return Controls.Cast<CheckBox>(); }
        }

        private void AddPlaces(List<DiscountPlace> places, IEnumerable<DiscountPlace> level, int depth)
        {
            foreach (var place in level)
            {
                var checkBox = new CheckBox
                {
                    Text = place.PlaceName,
                    CheckState = place.Included,
                    Tag = place,
                    AutoSize = true,
                    Margin = new Padding(3 + depth * Indent, 1, 3, 1)
                };
                checkBox.CheckStateChanged += checkBox_CheckStateChanged;
                Controls.Add(checkBox);
                AddPlaces(places, places.Where(p => p.ParentId == place.PlaceId), depth + 1);
            }
        }

        private IEnumerable<CheckBox> ChildrenOf(Guid placeId)
        {
            return CheckBoxes.Where(c => ((DiscountPlace)c.Tag).ParentId == placeId);
        }

        private void checkBox_CheckStateChanged(object sender, EventArgs e)
        {
            if (updating)
                return;
            updating = true;
            var checkBox = (CheckBox)sender;
            SetChildren(((DiscountPlace)checkBox.Tag).PlaceId, checkBox.CheckState);
            for (var parent = ParentOf(checkBox); parent != null; parent = ParentOf(parent))
            {
                var states = ChildrenOf(((DiscountPlace)parent.Tag).PlaceId).Select(c => c.CheckState).Distinct().ToList();
                parent.CheckState = states.Count == 1 ? states[0] : CheckState.Indeterminate;
            }
            updating = false;
        }

        private void SetChildren(Guid placeId, CheckState state)
        {
            foreach (var child in ChildrenOf(placeId))
            {
                child.CheckState = state;
                SetChildren(((DiscountPlace)child.Tag).PlaceId, state);
            }
        }

        private CheckBox ParentOf(CheckBox checkBox)
        {
            var parentId = ((DiscountPlace)checkBox.Tag).ParentId;
            return CheckBoxes.FirstOrDefault(c => ((DiscountPlace)c.Tag).PlaceId == parentId);
        }
    }
}
