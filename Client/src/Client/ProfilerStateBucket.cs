/*
 * Represents a named group of draw call indices together with a tree cell that shows the group's
 * name, starts expanded and hangs under the given root. AddDrawCallIndex records an index and
 * builds a child cell with the given text whose Parent is the group's cell. AggregateResults
 * starts empty and is not filled here.
 */
using System;
using System.Collections.Generic;
using LANLETRA.GDTControls.TreeDataGridView;

namespace Client
{
    public class ProfilerStateBucket
    {
        public ProfilerStateBucket(string name, int index, string identifier, TreeCellValueType root)
        {
            Name = name;
            Index = index;
            Identifier = identifier;

            DrawCallIndexList = new List<uint>();
            AggregateResults = new List<double>();

            TreeValue = new TreeCellValueType();
            TreeValue.Text = name;
            TreeValue.Expanded = true;
            TreeValue.Parent = root;
        }

        public string Name { get; private set; }
        public int Index { get; private set; }
        public string Identifier { get; private set; }

        public List<uint> DrawCallIndexList { get; private set; }
        public List<double> AggregateResults { get; private set; }

        public TreeCellValueType TreeValue { get; private set; }

        public void AddDrawCallIndex(uint index, string text)
        {
            DrawCallIndexList.Add(index);

            TreeCellValueType child = new TreeCellValueType();
            child.Parent = this.TreeValue;
            child.Text = text;
        }
    }
}
