using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// A Picture and a grid of the same texture's values, one of them shown at a time. The grid
    /// reads its values from the DDS given to SetDDS.
    /// </summary>
    public class PictureData : UserControl
    {
        public enum PictureDataViewMode
        {
            IMAGE,
            DATA
        }

        public Picture picture;
        public DataControl dataControl;

        public PictureData()
        {
            SaveImageMenuItem = new MenuItem();
            picture = new Picture();
            picture.Dock = DockStyle.Fill;
            dataControl = new DataControl();
            dataControl.Dock = DockStyle.Fill;
            dataControl.Visible = false;
            Controls.Add(picture);
            Controls.Add(dataControl);
        }

        /// <summary>
        /// The owner sets its text and handler and puts it in a context menu.
        /// </summary>
        public MenuItem SaveImageMenuItem { get; private set; }

        public void SetViewMode(PictureDataViewMode mode)
        {
            picture.Visible = (mode == PictureDataViewMode.IMAGE);
            dataControl.Visible = (mode == PictureDataViewMode.DATA);
        }

        public void SetDDS(DDS dds)
        {
            dataControl.DDS = dds;
        }

        /// <summary>
        /// The texture's values in a virtual grid. Laid out as the image (one column per x, one
        /// row per y, each cell holding all channels), or vertically (one row per pixel, one column
        /// per channel), which is always used for a texture one pixel high.
        /// </summary>
        public class DataControl : DataGridView
        {
            private int arrayIndex;
            private int mipLevel;
            private bool vertical;
            private int width;

            public DataControl()
            {
                VirtualMode = true;
                ReadOnly = true;
                AllowUserToAddRows = false;
                AllowUserToDeleteRows = false;
                RowHeadersVisible = false;
                CellValueNeeded += new DataGridViewCellValueEventHandler(DataControl_CellValueNeeded);
            }

            public DDS DDS { get; set; }

            public int TotalRows
            {
                get { return RowCount; }
            }

            public int TotalColumns
            {
                get { return ColumnCount; }
            }

            /// <summary>
            /// True for a texture one pixel high, such as a buffer, which is listed one row per
            /// element.
            /// </summary>
            public bool GetViewDataVertical()
            {
                return DDS != null && DDS.GetHeader() != null && DDS.GetHeight() == 1;
            }

            public void SelectRow(int column, int row)
            {
                ClearSelection();
                CurrentCell = this[column, row];
            }

            /// <summary>
            /// Lays the grid out for one mip level and slice. Values are the raw texel values, so
            /// scale and bias, which only affect the rendered image, leave them unchanged. With no
            /// DDS the grid is emptied.
            /// </summary>
            public bool UpdateDataGrid(int arrayIndex, int mipLevel, float scale, float bias, bool verticalView, out string errorMessage)
            {
                errorMessage = string.Empty;
                Rows.Clear();
                Columns.Clear();
                if (DDS == null || DDS.GetHeader() == null)
                {
                    return true;
                }
                if (!DDS.FormatIsSupported)
                {
                    errorMessage = "Data view: the format " + DDS.GetDXGIFormatName() + " is not supported.";
                    return false;
                }

                DDSMip mip = DDS.GetMip(arrayIndex, mipLevel);
                this.arrayIndex = arrayIndex;
                this.mipLevel = mipLevel;
                this.vertical = verticalView || GetViewDataVertical();
                this.width = mip.GetWidth();

                if (vertical)
                {
                    foreach (string component in DDS.GetFormatComponentStrings())
                    {
                        Columns.Add(component, component);
                    }
                    RowCount = mip.GetWidth() * mip.GetHeight();
                }
                else
                {
                    for (int x = 0; x < mip.GetWidth(); ++x)
                    {
                        Columns.Add(x.ToString(), x.ToString());
                    }
                    RowCount = mip.GetHeight();
                }
                return true;
            }

            private void DataControl_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
            {
                int x = vertical ? e.RowIndex % width : e.ColumnIndex;
                int y = vertical ? e.RowIndex / width : e.RowIndex;
                List<string> values = new List<string>();
                DDS.GetValue(x, y, mipLevel, arrayIndex, false, ref values);
                if (vertical)
                {
                    e.Value = (e.ColumnIndex < values.Count) ? values[e.ColumnIndex] : string.Empty;
                }
                else
                {
                    e.Value = string.Join(", ", values);
                }
            }
        }
    }
}
