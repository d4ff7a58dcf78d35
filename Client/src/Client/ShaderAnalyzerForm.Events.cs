/*
 * Handles layout and user events for the shader analyzer form. It sizes the data grid columns to
 * the grid width, asks whether to save an edited shader before it is dropped, and keeps the
 * display-only grids from showing a selection. It also fits the LDS, VGPR and SGPR toolbar buttons
 * to their text, fills the statistics tab the first time it is opened, and remembers splitter
 * positions for each panel layout. Unsaved work is detected by comparing strSavedFileContent with
 * strUserCodeBuffer, and the save prompts rely on that pair.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Client  
{
    public partial class ShaderAnalyzerForm : FeatureViewer
    {
        /// <summary>
        /// resize data page columns when the user resizes outer window
        /// </summary>
        private void AdjustDataColumns()
        {
            // Each column is sized only if it exists, so calling this before the grids have
            // columns just skips those steps; column 0 gets a fixed width scaled by fUiScale, e.g.
            // a scale of 1.5 gives 172 pixels.
            if (0 < dgvTop.Columns.Count)
            {
                dgvTop.Columns[0].Width = (int)(fUiScale * 115f);
            }

            if (1 < dgvTop.Columns.Count)
            {
                // Splits what column 0 leaves into halves with integer division, e.g. a 500 pixel
                // grid at scale 1 gives (500 - 115) / 2 = 192.
                dgvTop.Columns[1].Width = (dgvTop.Width - dgvTop.Columns[0].Width) / 2;
                dgvTop.Columns[1].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            if (2 < dgvTop.Columns.Count)
            {
                // The last top column takes the remainder, so any pixel lost to the halving is
                // absorbed here and the total stays one pixel under the grid width: 500 - 115 -
                // 192 - 1 = 192.
                dgvTop.Columns[2].Width = dgvTop.Width - dgvTop.Columns[0].Width - dgvTop.Columns[1].Width - 1;
                dgvTop.Columns[2].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

             if (0 < dgvBottom.Columns.Count)
            {
                dgvBottom.Columns[0].Width = (int)(fUiScale * 100f);
            }

            if (1 < dgvBottom.Columns.Count)
            {
                // The bottom grid gives column 1 a third of the width left after column 0, column
                // 2 a fixed scaled width, and column 3 the rest; at scale 1 and 600 pixels that is
                // 100, 166, 90 and 600 - 100 - 166 - 90 - 1 = 243.
                dgvBottom.Columns[1].Width = (dgvBottom.Width - dgvBottom.Columns[0].Width) / 3;
                dgvBottom.Columns[1].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            if (2 < dgvBottom.Columns.Count)
            {
                dgvBottom.Columns[2].Width = (int)(fUiScale * 90f);
                dgvBottom.Columns[2].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            if (3 < dgvBottom.Columns.Count)
            {
                dgvBottom.Columns[3].Width = dgvBottom.Width - dgvBottom.Columns[0].Width -
                                            dgvBottom.Columns[1].Width - dgvBottom.Columns[2].Width - 1;
            }
        }

        #region Shader File Management
     
        /// <summary>
        /// Returns whether the caller may go on and discard the current shader: true when nothing
        /// is unsaved, on Yes once SaveFile has been called, or on No; false only on Cancel.
        /// </summary>
        public bool PromptSaveCancel()
        {
            bool bRetVal = false;
            
            // Any difference between the last saved text and the editor buffer counts as unsaved
            // work.
            if (string.Compare(strSavedFileContent, strUserCodeBuffer) != 0)
            {
                DialogResult eDR = MessageBox.Show("Unsaved Shader, would you like to save?", "GPS Shader Analyzer", MessageBoxButtons.YesNoCancel);

                // Cancel leaves both buffers untouched and keeps bRetVal false so the caller
                // stops.
                if (DialogResult.Cancel == eDR)
                {
                    // user hit cancel, stay on current document state
                    this.Show();
                }
                else if (DialogResult.Yes == eDR)
                {
                    //save changes, prompt for filename
                    SaveFile(null, null);
                    bRetVal = true;
                }
                else if (DialogResult.No == eDR)
                {
                    // no saving, clear the buffers
                    strSavedFileContent = string.Empty;
                    // Emptying both buffers makes them equal, so a later prompt sees nothing
                    // unsaved.
                    strUserCodeBuffer = string.Empty;
                    bRetVal = true;
                }
            }
            else
            {
                bRetVal = true;
            }

            return bRetVal;
        }

        /// <summary>
        /// Same check as PromptSaveCancel but with only Yes and No and no result for the caller;
        /// Yes goes through SaveAs instead of SaveFile.
        /// </summary>
        public void PromptSave()
        {
            if (string.Compare(strSavedFileContent, strUserCodeBuffer) != 0)
            {
                DialogResult eDR = MessageBox.Show("Unsaved Shader, would you like to save?", "GPS Shader Analyzer", MessageBoxButtons.YesNo);

                if (DialogResult.Yes == eDR)
                {
                    //save changes, prompt for filename
                    SaveAs(null, null);
                    return;
                }
                else if (DialogResult.No == eDR)
                {
                    // no saving, clear the buffers
                    strSavedFileContent = string.Empty;
                    strUserCodeBuffer = string.Empty;
                }
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// These four handlers clear the selection as soon as it changes, so the display grids
        /// never keep a highlighted cell.
        /// </summary>
        private void dataGridViewLDSReminder_SelectionChanged(object sender, EventArgs e)
        {
            dgvLDSReminder.ClearSelection();
        }

        private void dataGridStatsTop_SelectionChanged(object sender, EventArgs e)
        {
            dgvTop.ClearSelection();
        }

        private void dataGridEffectiveConstraint_SelectionChanged(object sender, EventArgs e)
        {
            dgvEffectiveConstraint.ClearSelection();
        }

        private void dataGridStatsBottom_SelectionChanged(object sender, EventArgs e)
        {
            dgvBottom.ClearSelection();
        }

        private void toolStripLDS_Resize(object sender, EventArgs e)
        {
            // i and x advance together, so the x <= 9 tests limit the resizing to the first ten
            // items of the LDS strip.
            int i;
            int x = 0;
            int btnWidth = 0;
            int xLDS = 0, xVGPR = 0, xSGPR = 0;

            // update button widths to dynamically fit full mode name
            for (i = 0; i < toolStripLDS.Items.Count; i++) // loop through all tool buttons
            {
                // Items are matched by the full type name, so separators and other tool items are
                // skipped.
                if (toolStripLDS.Items[i].GetType().ToString() == "Client.ToolStripPerfButton"
                    && x <= 9)
                {
                    // update the LDS button
                    using (Graphics g = this.CreateGraphics())
                    {
                        // Each button is made 15 pixels wider than its measured text, e.g. text
                        // measuring 60.7 pixels gives a width of 75.
                        SizeF strSize = g.MeasureString(toolStripLDS.Items[i].Text, toolStripLDS.Items[i].Font);
                        toolStripLDS.Items[i].Width = (int)strSize.Width + 15;
                    }
                    btnWidth = toolStripLDS.Items[i].Width;

                    // The LDS total is summed before the margins are added, so only the VGPR and
                    // SGPR buttons and their totals include the margins.
                    xLDS += btnWidth;

                    btnWidth += toolStripLDS.Items[i].Margin.Left + toolStripLDS.Items[i].Margin.Right;
                }

                // The loop runs over the LDS strip's item count, so the count check keeps a
                // shorter VGPR or SGPR strip from being indexed past its end, and their items
                // beyond that count are left alone.
                if (i < toolStripVGPRs.Items.Count && toolStripVGPRs.Items[i].GetType().ToString() == "Client.ToolStripPerfButton"
                    && x <= 9)
                {
                    // update the VGPR button
                    toolStripVGPRs.Items[i].Width = btnWidth;
                    xVGPR += btnWidth;
                }

                if (i < toolStripSGPRs.Items.Count && toolStripSGPRs.Items[i].GetType().ToString() == "Client.ToolStripPerfButton"
                    && x <= 9)
                {
                    // update the SGPR button
                    toolStripSGPRs.Items[i].Width = btnWidth;
                    xSGPR += btnWidth;
                }

                x++;
            }

            // Each strip is set to the sum of its button widths plus one pixel.
            toolStripSGPRs.Width = xSGPR + 1;
            toolStripVGPRs.Width = xVGPR + 1;
            toolStripLDS.Width = xLDS + 1;
        }

        private void tabControlBottom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Nothing is built until FullDataTable has at least one row.
            if (1 > FullDataTable.Rows.Count)
            {
                return;
            }

            // Layout is suspended while the chart or table is built and resumed at the end,
            // whichever branch runs.
            tabControlBottom.SuspendLayout();

            // Tab 2 regenerates the chart on every visit, while tab 1 builds the statistics table
            // only while StatsDataGrid has no data source, so later visits reuse the table built
            // first.
            if (2 == tabControlBottom.SelectedIndex)
            {
                // graphical
                // generate the chart
                GenGraphicalStats();
            }
            else if (1 == tabControlBottom.SelectedIndex && null == StatsDataGrid.DataSource)
            {
                // stats
                GenStatsTable();

                // fill in the tool tips for columns that have them
                for (int i = 0; i < StatsDataGrid.Rows.Count; i++)
                {
                    // Tooltips are chosen by the text in each row's first cell, which is expected
                    // to be non-null.
                    if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == "Device")
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "Name of the target device";
                    }
                    else if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == USED_SGPRS_STR)
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "The number of scalar General Purpose Registers allocated by the shader.\n" +
                                                                     "Color coded:  Green=Good, Red=Warning, Black=OK";
                    }
                    else if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == AVAILABLE_SGPRS_STR)
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "The maximum number of scalar General Purpose Registers per shader supported by the device";
                    }
                    else if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == USED_VGPRS_STR)
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "The number of vector General Purpose Registers allocated by the shader\n" +
                                                                     "Color coded:  Green=Good, Red=Warning, Black=OK";
                    }
                    else if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == AVAILABLE_VGPRS_STR)
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "The maximum number of vector General Purpose Registers per shader supported by the device.";
                    }
                    else if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == USED_LDS_STR)
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "The amount of LDS (Local Data Share) in bytes being used by the shader.\n" +
                                                                     "Color coded:  Green=Good, Red=Warning, Black=OK";
                    }
                    else if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == AVAILABLE_LDS_STR)
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "The maximum amount of LDS (Local Data Share) in bytes per shader supported by the device.";
                    }
                    else if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == SCRATCH_REGS_STR)
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "The size of scratch memory allocated for the shader in bytes. If this value" +
                                                                     " is bigger than 0, the shader may be incurring a performance penalty.";
                    }
                    else if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == "NumAluInst")
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "DX: Number of ALU instructions in the shader";
                    }
                    else if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == "NumControlFlowInst")
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "DX: Number of control flow instructions in the shader";
                    }
                    else if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == "NumTfetchInst")
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "DX: Number of HW TFETCH instructions / Tx Units used";
                    }
                    else if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == ISA_SIZE_STR)
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "Size of ISA or Code Length in bytes";
                    }
                    else if (StatsDataGrid.Rows[i].Cells[0].Value.ToString() == WAVEFRONT_SIZE_STR)
                    {
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = "number of threads per wavefront";
                    }
                    else
                    {
                        // A statistic with no description gets its own name as its tooltip.
                        StatsDataGrid.Rows[i].Cells[0].ToolTipText = StatsDataGrid.Rows[i].Cells[0].Value.ToString();
                    }
                }
            }

            tabControlBottom.ResumeLayout();
        }

        private void tsCBoxShaderCodeFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The previous format is kept so the output is reset only when the format really
            // changes.
            string temp = strShaderCodeFormat;

            if (FORMAT_D3D_ASM == tsCBoxShaderCodeFormat.Text)
            {
                strShaderCodeFormat = FORMAT_D3D_ASM;
            }
            else if (FORMAT_GLSL == tsCBoxShaderCodeFormat.Text)
            {
                strShaderCodeFormat = FORMAT_GLSL;
            }
            else if (FORMAT_HLSL == tsCBoxShaderCodeFormat.Text)
            {
                strShaderCodeFormat = FORMAT_HLSL;
            }
            else
            {
                // Any text that is not one of the three known formats falls back to HLSL.
                strShaderCodeFormat = FORMAT_HLSL;
            }

            if (temp != strShaderCodeFormat)
            {
                // clear data tabs
                strFullOutput = "Shader format selected: " + strShaderCodeFormat + "\r\n";

                // Replaces the whole output with a single format notice before refreshing the
                // output view.
                FillOutput(true);
            }
            // Shader info is refreshed even when the format did not change.
            UpdateShaderInfo();
        }

        private void SplitConTopMain_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            // The main splitter distance is stored separately for the Double and Triple layouts,
            // and not stored for any other layout.
            if (string.Compare("Double", tsComboBoxSelectPanels.Text) == 0)
            {
                iSplitDistDoubleMain = SplitConTopMain.SplitterDistance;
            }
            else if (string.Compare("Triple", tsComboBoxSelectPanels.Text) == 0)
            {
                iSplitDistTripleMain = SplitConTopMain.SplitterDistance;
            }
        }

        private void splitCtrlTop2nd_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            // The second splitter's distance is kept separately for the Double and Triple layouts
            // in the same way as the main splitter.
            if (string.Compare("Double", tsComboBoxSelectPanels.Text) == 0)
            {
                iSplitDistDouble2nd = splitCtrlTop2nd.SplitterDistance;
            }
            else if (string.Compare("Triple", tsComboBoxSelectPanels.Text) == 0)
            {
                iSplitDistTriple2nd = splitCtrlTop2nd.SplitterDistance;
            }
        }
        #endregion
    }
}
