/*
 * Configures and drives the Shader Analyzer panel's three code editors and two result panes, along
 * with the text, temp files, settings and toolstrips around them. SetScintillaStyles and
 * SetCodeLanguage set up the editors, and LoadScintillaText is the single path by which code and
 * result text reach them, painting an editable white or read-only gray background.
 * PopulatePickEntryPoints scans the user buffer for entry-point names, and PickTargetShader then
 * derives a compile target from the chosen name or from the file extension. GlobalSettings is the
 * shared store: source paths, target, entry point, panel count and splitter ratios are written
 * there and read back when the form is shown. ClearAllCodeData and ClearResults delete temp output
 * named after strSourceWorkNoExt, so they must run before ClearSourceFileInfo empties that name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ScintillaNet;
using WeifenLuo.WinFormsUI.Docking;
using System.Linq;

namespace Client
{
    public partial class ShaderAnalyzerForm : FeatureViewer
    {
        /// <summary>
        /// Applies the fixed look of the three code editors and the two result panes.
        /// codeScintilla1 is the editable user buffer and gets a white background. codeScintilla2
        /// and codeScintilla3 are read-only and get ReadOnlyGray. All three get a 24-pixel
        /// clickable line-number margin, a hidden second margin, the same three marker shapes and a
        /// Courier New 8.25 font. The result panes only get the error-list lexer, which colors
        /// compiler messages.
        /// </summary>
        private void SetScintillaStyles()
        {
            // Enable word wrapping
            this.codeScintilla1.LineWrap.Mode = WrapMode.Word;
            this.codeScintilla2.LineWrap.Mode = WrapMode.Word;
            this.codeScintilla3.LineWrap.Mode = WrapMode.Word;

            // Set lexing styles
            this.codeScintilla1.Lexing.Lexer = Lexer.Cpp;
            this.codeScintilla2.Lexing.Lexer = Lexer.Cpp;
            this.codeScintilla3.Lexing.Lexer = Lexer.Cpp;
            this.resultScintilla1.Lexing.Lexer = Lexer.ErrorList;
            this.resultScintilla2.Lexing.Lexer = Lexer.ErrorList;
            // The white versus gray split here matches the bReadOnly flag that ClearAllCodeData
            // later passes to LoadScintillaText for each editor: false for codeScintilla1 and true
            // for the other two.
            this.codeScintilla1.BackColor = Color.White;
            this.codeScintilla2.BackColor = ReadOnlyGray;
            this.codeScintilla3.BackColor = ReadOnlyGray;

            // Configure the code margin (line number)
            this.codeScintilla1.Margins[0].Width = 24;
            this.codeScintilla1.Margins[0].IsClickable = true;
            this.codeScintilla1.Margins[1].Width = 0;
            this.codeScintilla2.Margins[0].Width = 24;
            this.codeScintilla2.Margins[0].IsClickable = true;
            this.codeScintilla2.Margins[1].Width = 0;
            this.codeScintilla3.Margins[0].Width = 24;
            this.codeScintilla3.Margins[0].IsClickable = true;
            this.codeScintilla3.Margins[1].Width = 0;

            // Configure the error or bookmark managers
            Color color1 = System.Drawing.ColorTranslator.FromHtml("#0xffb50d0e");
            Color color2 = System.Drawing.ColorTranslator.FromHtml("#0xff1b990f");
            this.codeScintilla1.Markers[(int)MarkerOutline.BOOKMARK].Symbol = MarkerSymbol.Arrow;
            this.codeScintilla1.Markers[(int)MarkerOutline.BOOKMARK].ForeColor = color2;
            this.codeScintilla1.Markers[(int)MarkerOutline.BOOKMARK].BackColor = color2;
            this.codeScintilla1.Markers[(int)MarkerOutline.ERROR].Symbol = MarkerSymbol.Circle;
            this.codeScintilla1.Markers[(int)MarkerOutline.ERROR].ForeColor = color1;
            this.codeScintilla1.Markers[(int)MarkerOutline.ERROR].BackColor = color1;
            this.codeScintilla1.Markers[(int)MarkerOutline.HIGHLIGHT].Symbol = MarkerSymbol.Background;
            this.codeScintilla1.Markers[(int)MarkerOutline.HIGHLIGHT].BackColor = Color.SkyBlue;
            this.codeScintilla2.Markers[(int)MarkerOutline.BOOKMARK].Symbol = MarkerSymbol.Arrow;
            this.codeScintilla2.Markers[(int)MarkerOutline.BOOKMARK].ForeColor = color2;
            this.codeScintilla2.Markers[(int)MarkerOutline.BOOKMARK].BackColor = color2;
            this.codeScintilla2.Markers[(int)MarkerOutline.ERROR].Symbol = MarkerSymbol.Circle;
            this.codeScintilla2.Markers[(int)MarkerOutline.ERROR].ForeColor = color1;
            this.codeScintilla2.Markers[(int)MarkerOutline.ERROR].BackColor = color1;
            this.codeScintilla2.Markers[(int)MarkerOutline.HIGHLIGHT].Symbol = MarkerSymbol.Background;
            this.codeScintilla2.Markers[(int)MarkerOutline.HIGHLIGHT].BackColor = Color.SkyBlue;
            this.codeScintilla3.Markers[(int)MarkerOutline.BOOKMARK].Symbol = MarkerSymbol.Arrow;
            this.codeScintilla3.Markers[(int)MarkerOutline.BOOKMARK].ForeColor = color2;
            this.codeScintilla3.Markers[(int)MarkerOutline.BOOKMARK].BackColor = color2;
            this.codeScintilla3.Markers[(int)MarkerOutline.ERROR].Symbol = MarkerSymbol.Circle;
            this.codeScintilla3.Markers[(int)MarkerOutline.ERROR].ForeColor = color1;
            this.codeScintilla3.Markers[(int)MarkerOutline.ERROR].BackColor = color1;
            this.codeScintilla3.Markers[(int)MarkerOutline.HIGHLIGHT].Symbol = MarkerSymbol.Background;
            this.codeScintilla3.Markers[(int)MarkerOutline.HIGHLIGHT].BackColor = Color.SkyBlue;

            // In Scintilla each style carries its own background, so setting the control's
            // BackColor alone would leave styled text on the default color. Styles 0 to 23 are
            // painted gray here, the same range LoadScintillaText recolors.
            for (int j = 0; j < 24; j++)
            {
                codeScintilla2.Styles[j].BackColor = ReadOnlyGray;
                codeScintilla3.Styles[j].BackColor = ReadOnlyGray;
            }
            // One Font instance is shared by all three editors and by every style slot set below.
            Font font = new Font("Courier New", 8.25f);

            // Styles 33 (line numbers) and 38 keep their own font
            this.codeScintilla1.Font = font;
            this.codeScintilla1.Styles.Default.Font = font;
            // Scintilla has 256 style slots, numbered 0 to 255, so this loop touches every slot
            // except the two excluded ones.
            for (int i = 0; i <= 255; i++)
            {
                if (i != 33 && i != 38)
                    this.codeScintilla1.Styles[i].Font = font;
            }
            this.codeScintilla2.Font = font;
            this.codeScintilla2.Styles.Default.Font = font;
            for (int i = 0; i <= 255; i++)
            {
                if (i != 33 && i != 38)
                    this.codeScintilla2.Styles[i].Font = font;
            }
            this.codeScintilla3.Font = font;
            this.codeScintilla3.Styles.Default.Font = font;
            for (int i = 0; i <= 255; i++)
            {
                if (i != 33 && i != 38)
                    this.codeScintilla3.Styles[i].Font = font;
            }
        }

        /// <summary>
        /// Switches an editor's lexer and keyword set by a short language tag. "asm" selects the
        /// assembly lexer and returns at once, leaving markers and colors as they were. "cs"
        /// selects the C++ lexer, applies the shader keyword list, resets all styles and recolors
        /// them. Any other tag changes nothing.
        /// </summary>
        private void SetCodeLanguage(MyScintilla oScintilla, string strLanguage)
        {
            string strKeyWords = string.Empty;

            if (string.Equals("asm", strLanguage))
            {//Use the assembly lexer
                oScintilla.Lexing.Lexer = Lexer.Asm;
                oScintilla.ConfigurationManager.Language = strLanguage;
                return;
            }

            if (string.Equals("cs", strLanguage))
            {
                Color color1 = System.Drawing.ColorTranslator.FromHtml("#0xffb50d0e");
                Color color2 = System.Drawing.ColorTranslator.FromHtml("#0xff1b990f");

                //Hack: add some keywords by leveraging the existing language configuration
                strKeyWords = "float1 float2 float3 float4 float5 float6 float7 float8 float9 float4x4 " +
                              "texture saturate dot";

                // The lexer is set before the configuration language, and the keywords are set
                // after it. Keyword set 0 is therefore the shader list below, whatever the
                // configuration loaded.
                oScintilla.Lexing.Lexer = Lexer.Cpp;
                oScintilla.ConfigurationManager.Language = strLanguage;
                oScintilla.Lexing.SetKeywords(0, strKeyWords);

                oScintilla.Markers[(int)MarkerOutline.BOOKMARK].Symbol = MarkerSymbol.Arrow;
                oScintilla.Markers[(int)MarkerOutline.BOOKMARK].ForeColor = color2;
                oScintilla.Markers[(int)MarkerOutline.BOOKMARK].BackColor = color2;
                oScintilla.Markers[(int)MarkerOutline.ERROR].Symbol = MarkerSymbol.Circle;
                oScintilla.Markers[(int)MarkerOutline.ERROR].ForeColor = color1;
                oScintilla.Markers[(int)MarkerOutline.ERROR].BackColor = color1;
                oScintilla.Markers[(int)MarkerOutline.HIGHLIGHT].Symbol = MarkerSymbol.Background;
                oScintilla.Markers[(int)MarkerOutline.HIGHLIGHT].BackColor = Color.SkyBlue;

                // ClearAll copies the default style onto every style slot. This erases the
                // per-style gray backgrounds and colors applied earlier, which is why the markers
                // are set just above and the foreground colors are set just after. Read-only gray
                // comes back only when LoadScintillaText runs on this editor afterward.
                oScintilla.Styles.ClearAll();

                // Configure the default style
                oScintilla.Styles.Default.ForeColor = Color.Black;

                // Configure the CPP (C#) lexer styles
                oScintilla.Styles[0].ForeColor = Color.Black;
                // These are the C++ lexer's style numbers: 1 to 3 are comment kinds, 4 is numbers,
                // 5 is the primary keyword set filled above, 9 is preprocessor lines, 16 is the
                // secondary keyword set and 19 is global classes.
                oScintilla.Styles[1].ForeColor = Color.Green;
                oScintilla.Styles[2].ForeColor = Color.Green;
                oScintilla.Styles[3].ForeColor = Color.Green;
                oScintilla.Styles[4].ForeColor = Color.Firebrick;
                oScintilla.Styles[5].ForeColor = Color.Red;
                oScintilla.Styles[16].ForeColor = Color.Blue;
                oScintilla.Styles[19].ForeColor = Color.Teal;
                oScintilla.Styles[9].ForeColor = Color.SlateGray;
            }
        }

        //Load all information from strTest to oScintilla, if bReadOnly, we plan to override all style configurations since they can only be read
        private void LoadScintillaText(ScintillaNet.Scintilla oScintilla, string strTest, bool bReadOnly)
        {
            // A null editor or null text is ignored without an error. An empty string is loaded as
            // normal and clears the pane.
            if (oScintilla == null || strTest == null)
                return;

            // The background follows the read-only flag, so the same pane can switch between
            // editable white and locked gray on each load.
            Color color = bReadOnly ? ReadOnlyGray : Color.White;
            for (int j = 0; j < 24; j++)
            {
                oScintilla.Styles[j].BackColor = color;
            }
            oScintilla.BackColor = color;

            // Scintilla refuses changes to its text, including programmatic ones, while it is
            // read-only. The lock is dropped for the assignment and then restored to the requested
            // state.
            oScintilla.IsReadOnly = false;
            oScintilla.Text = strTest;
            oScintilla.IsReadOnly = bReadOnly;
        }

        /// <summary>
        /// Forgets the current source file both in memory and in persisted settings. It serializes
        /// the settings at once, so the cleared paths survive a restart. It then asks
        /// GlobalSettings to clear the temp folder.
        /// </summary>
        private void ClearSourceFileInfo()
        {
            strSourceUser = string.Empty;
            strSourceWork = string.Empty;
            strSourceWorkNoExt = string.Empty;
            strSourceNoExt = string.Empty;
            strSourceExt = string.Empty;
            strSourceFolder = string.Empty;

            GlobalSettings.Instance.SetStringData("SASourceUser", string.Empty);
            GlobalSettings.Instance.SetStringData("SASourceFolder", string.Empty);
            GlobalSettings.Instance.SetStringData("SASourceUserNoExt", string.Empty);
            GlobalSettings.Instance.SetStringData("SASourceWorkNoExt", string.Empty);
            GlobalSettings.Instance.SetStringData("SASourceUserExtOnly", string.Empty);

            // Without this call the emptied keys would exist only in memory, and the previous
            // source path could come back from the settings file on the next start.
            GlobalSettings.Instance.SerializeSettings();
            GlobalSettings.Instance.SAClearRefreshTempFolder("");
        }

        //Clear Code Data either typed by users or read in from the open file
        private void ClearAllCodeData()
        {
            // Empties the user buffer, the compiled output and the saved-content copy.
            this.strUserCodeBuffer = string.Empty;
            this.strILCode = string.Empty;
            this.strISACode = string.Empty;
            this.strSavedFileContent = string.Empty;

            // Both the entry-point list and its text are cleared. If only the items were removed,
            // a stale typed name would stay and steer PickTargetShader.
            this.toolStripComboBoxEntryPoint.Items.Clear();
            this.toolStripComboBoxEntryPoint.Text = string.Empty;

            LoadScintillaText(codeScintilla1, strUserCodeBuffer, false);
            LoadScintillaText(codeScintilla2, strILCode, true);
            LoadScintillaText(codeScintilla3, strISACode, true);
            LoadScintillaText(resultScintilla1, string.Empty, true);
            LoadScintillaText(resultScintilla2, string.Empty, true);

            // at this point it's safe to remove the temp files
            if (strSourceWorkNoExt.Length > 0)
            {
                this.DelFiles(this.strTempDirectory, this.strSourceWorkNoExt + "*.il");
                this.DelFiles(this.strTempDirectory, this.strSourceWorkNoExt + "*.isa");
                this.DelFiles(this.strTempDirectory, this.strSourceWorkNoExt + "*.asm");
                this.DelFiles(this.strTempDirectory, this.strSourceWorkNoExt + "*.csv");
            }

            // Clear data in Statistics grid and dispose memory
            if (this.StatsDataGrid.Columns.Count > 0)
            {
                this.StatsDataGrid.Columns.Clear();
                this.StatsDataGrid.DataSource = null;
                this.FullDataTable.Clear();
            }

            this.tsComboAsic1.Items.Clear();
            this.tsComboAsic2.Items.Clear();
            this.tsComboAsic3.Items.Clear();

            // The main window title is changed only while this form sits in a parent container.
            // The tab text changes at the same time.
            if (this.Parent != null)
            {
                MainForm.Instance.Text = "GPU PerfStudio - NEW Shader";
                this.TabText = "Shader Analyzer - NEW Shader";
            }
            toolStripLblOutdated1.Visible = false;
            toolStripLblOutdated2.Visible = false;
            this.Refresh();
        }

        //Clear Results by either compiler or AGA
        private void ClearResults()
        {
            // Drops the compiler and analysis output but keeps the user's code and the entry-point
            // list. This is what ClearAllCodeData does without touching the source buffer.
            this.strILCode = string.Empty;
            this.strISACode = string.Empty;

            LoadScintillaText(codeScintilla2, strILCode, true);
            LoadScintillaText(codeScintilla3, strISACode, true);

            LoadScintillaText(resultScintilla1, string.Empty, true);
            LoadScintillaText(resultScintilla2, string.Empty, true);

            // Each grid's DataSource is cleared before it is detached. The casts fix the expected
            // types: DataTable for StatsDataGrid, dgvTop and dgvEffectiveConstraint, List of
            // MyLDSData for dgvLDSReminder, and List of MyMemoryData for dgvBottom. A source of
            // any other type throws InvalidCastException here.
            if (this.StatsDataGrid.DataSource != null)
            {
                ((DataTable)this.StatsDataGrid.DataSource).Clear();
                this.StatsDataGrid.DataSource = null;
            }
            if (this.dgvTop.DataSource != null)
            {
                ((DataTable)this.dgvTop.DataSource).Clear();
                this.dgvTop.DataSource = null;
            }
            if (this.dgvLDSReminder.DataSource != null)
            {
                ((List<MyLDSData>)this.dgvLDSReminder.DataSource).Clear();
                this.dgvLDSReminder.DataSource = null;
            }
            if (this.dgvEffectiveConstraint.DataSource != null)
            {
                ((DataTable)this.dgvEffectiveConstraint.DataSource).Clear();
                this.dgvEffectiveConstraint.DataSource = null;
            }
            if (this.dgvBottom.DataSource != null)
            {
                ((List<MyMemoryData>)this.dgvBottom.DataSource).Clear();
                this.dgvBottom.DataSource = null;
            }

            // Unbound placeholder columns give dgvTop three headers (resource, usage, wave
            // constraint) and dgvBottom four headers before AdjustDataColumns runs.
            this.dgvTop.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn());
            this.dgvTop.Columns[0].HeaderText = "Resource";

            this.dgvTop.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn());
            this.dgvTop.Columns[1].HeaderText = "Usage";

            this.dgvTop.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn());
            this.dgvTop.Columns[2].HeaderText = "Constraint on Max Waves per SIMD (1-10)";

            this.dgvBottom.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn());
            this.dgvBottom.Columns[0].HeaderText = "Resource";

            this.dgvBottom.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn());
            this.dgvBottom.Columns[1].HeaderText = "Recommended Usage";

            this.dgvBottom.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn());
            this.dgvBottom.Columns[2].HeaderText = "Usage";

            this.dgvBottom.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn());
            this.dgvBottom.Columns[3].HeaderText = "Performance Impact";

            AdjustDataColumns();
            SelectPerfButton(toolStripSGPRs, 99, false);
            SelectPerfButton(toolStripVGPRs, 99, false);
            SelectPerfButton(toolStripLDS, 99, false);
            // at this point it's safe to remove the temp files
            if (strSourceWorkNoExt.Length > 0)
            {
                this.DelFiles(this.strTempDirectory, this.strSourceWorkNoExt + "*.il");
                this.DelFiles(this.strTempDirectory, this.strSourceWorkNoExt + "*.isa");
                this.DelFiles(this.strTempDirectory, this.strSourceWorkNoExt + "*.asm");
                this.DelFiles(this.strTempDirectory, this.strSourceWorkNoExt + "*.csv");
            }
            this.Refresh();
        }

        //Store non-code data for the SAPage
        private void StoreSAPageData()
        {
            // Copies the chosen target and entry point into GlobalSettings. Nothing is written to
            // disk here: the values reach storage at the next SerializeSettings call, such as the
            // one in SAFormClosing.
            string strTarget = string.Empty;
            string strEntryPoint = string.Empty;

            strTarget = this.tsCBoxTarget.Text;
            GlobalSettings.Instance.SetStringData("SATarget", strTarget);

            strEntryPoint = toolStripComboBoxEntryPoint.Text;
            GlobalSettings.Instance.SetStringData("SAEntryPoint", strEntryPoint);

        }

        //Parsing selected buffer for all entry points
        private void PopulatePickEntryPoints(string strFileContent, bool bClearSelection = false)
        {
            // Each alternative catches one declaration shape: a type named like xS_...OUTPUT or
            // xS_...INPUT followed by a name and "(", a floatN return type up to the body's "{", a
            // void function with a ":" semantic, any "type ...main(" form, and a void function
            // with an s_output parameter. Matching ignores case.
            string strPattern = @"(\wS_\w*OUTPUT .[^=]{1,20}\()|(\wS_\w*INPUT .[^=]{1,20}\()|(float\d .[^={;]{1,512}{)|(void .[^=\n{]{1,20}\(.*:.*)|(\w\w* \w\w*main *\()|(void .[^=\n{]{1,20}\(.*s_output [\w]{1,20})";

            if (bClearSelection)
                toolStripComboBoxEntryPoint.Text = string.Empty;

            toolStripComboBoxEntryPoint.Items.Clear();
            // Only HLSL is scanned. For any other format the list stays empty and only the target
            // is chosen, from the file extension.
            if (this.tsCBoxCodeType1.Text != FORMAT_HLSL)
            {
                this.PickTargetShader();
                return;
            }

            // Match the regular expression pattern against a text string.
            var m1 = Regex.Matches(strFileContent, strPattern, RegexOptions.IgnoreCase);
            // Each match is reduced to the bare function name. For "VS_OUTPUT VSMain(", the text
            // up to "(" is kept, the first space is at index 9, and Substring(10, 17 - 9 - 2)
            // gives "VSMain", which drops the trailing "(".
            foreach (var m2 in m1)
            {
                string singleMatch = m2.ToString();

                // A match that starts with "float" counts only if it also has ":" and "(" after
                // its first character, meaning a function with a semantic. For example, "float4
                // PSMain(PS_INPUT i) : SV_Target {" becomes "PSMain", while a float helper without
                // a semantic is skipped.
                if (0 != singleMatch.IndexOf("float")
                    || (0 < singleMatch.IndexOf(":") && 0 < singleMatch.IndexOf("(")))
                {
                    if (0 < singleMatch.IndexOf("("))
                        singleMatch = singleMatch.Substring(0, singleMatch.IndexOf("(") + 1);

                    if (0 < singleMatch.IndexOf(" "))
                        singleMatch = singleMatch.Substring(singleMatch.IndexOf(" ") + 1, singleMatch.Length - singleMatch.IndexOf(" ") - 2);

                    singleMatch = singleMatch.Trim();

                    // Duplicates and empty names are dropped, so a name declared twice shows once.
                    if (!toolStripComboBoxEntryPoint.Items.Contains(singleMatch) && 0 < singleMatch.Length)
                        toolStripComboBoxEntryPoint.Items.Add(singleMatch);
                }

            }

            if (toolStripComboBoxEntryPoint.Items.Count > 0)
            {
                // The first entry is auto-selected only when asked to clear, or when nothing is
                // typed. This keeps the user's choice while the buffer is reparsed on each insert.
                if (bClearSelection || 0 >= toolStripComboBoxEntryPoint.Text.Length)
                    toolStripComboBoxEntryPoint.SelectedIndex = 0;

                this.PickTargetShader();
            }
        }

        //Update the target shader combo box, mainly need to differentiate between HLSL and GLSL
        private void PopulateShaderTargetCombo()
        {
            // Refills the target list from the OpenGL or Direct3D list, depending on the current
            // format. Selection happens only after the items exist, because PickTargetShader can
            // pick only entries already in the list.
            int nTarget = -1;

            List<string> lstTarget = null;
            this.tsCBoxTarget.Items.Clear();

            if (this.FORMAT_GLSL == this.strShaderCodeFormat)
                lstTarget = OglTargetList;
            else
                lstTarget = D3dTargetList;

            for (nTarget = 0; nTarget < lstTarget.Count; ++nTarget)
            {
                this.tsCBoxTarget.Items.Add(lstTarget[nTarget]);
            }

            this.PickTargetShader();
        }

        //Select the target from dropdown list, perform differently for HLSL/GLSL
        private void PickTargetShader()
        {
            // For GLSL the stage comes from the source extension: "vs" maps to Vertex and "fs"
            // maps to Fragment. With any other extension, an existing selection is kept, and the
            // first item is chosen only when nothing is selected.
            if (this.strShaderCodeFormat == this.FORMAT_GLSL)
            {
                string sTarget = string.Empty;
                if (this.strSourceExt == "vs")
                    sTarget = "Vertex";
                else if (this.strSourceExt == "fs")
                    sTarget = "Fragment";

                if (this.tsCBoxTarget.Items.Contains(sTarget))
                    this.tsCBoxTarget.SelectedItem = sTarget;
                else if (1 <= this.tsCBoxTarget.Items.Count && 0 > this.tsCBoxTarget.SelectedIndex)
                    this.tsCBoxTarget.SelectedIndex = 0;
            }
            else
            {
                // For HLSL the stage comes from the entry-point name's first or last two letters,
                // compared without regard to case. For example, "VSMain" starts with "vs" and
                // selects vs_5_0, and "MainPS" ends with "ps" and selects ps_5_0. Stages are
                // tested in order (ps, vs, cs, ds, gs, hs, library, tx), so the first hit wins. If
                // nothing matches, the selection is left alone.
                if (toolStripComboBoxEntryPoint.Text.Length >= 2)
                {
                    if (0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(0, 2), "ps", StringComparison.OrdinalIgnoreCase)
                        || 0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(toolStripComboBoxEntryPoint.Text.Length - 2, 2), "ps", StringComparison.OrdinalIgnoreCase))
                        tsCBoxTarget.SelectedItem = "ps_5_0";
                    else if (0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(0, 2), "vs", StringComparison.OrdinalIgnoreCase)
                        || 0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(toolStripComboBoxEntryPoint.Text.Length - 2, 2), "vs", StringComparison.OrdinalIgnoreCase))
                        tsCBoxTarget.SelectedItem = "vs_5_0";
                    else if (0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(0, 2), "cs", StringComparison.OrdinalIgnoreCase)
                        || 0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(toolStripComboBoxEntryPoint.Text.Length - 2, 2), "cs", StringComparison.OrdinalIgnoreCase))
                        tsCBoxTarget.SelectedItem = "cs_5_0";
                    else if (0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(0, 2), "ds", StringComparison.OrdinalIgnoreCase)
                        || 0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(toolStripComboBoxEntryPoint.Text.Length - 2, 2), "ds", StringComparison.OrdinalIgnoreCase))
                        tsCBoxTarget.SelectedItem = "ds_5_0";
                    else if (0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(0, 2), "gs", StringComparison.OrdinalIgnoreCase)
                        || 0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(toolStripComboBoxEntryPoint.Text.Length - 2, 2), "gs", StringComparison.OrdinalIgnoreCase))
                        tsCBoxTarget.SelectedItem = "gs_5_0";
                    else if (0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(0, 2), "hs", StringComparison.OrdinalIgnoreCase)
                        || 0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(toolStripComboBoxEntryPoint.Text.Length - 2, 2), "hs", StringComparison.OrdinalIgnoreCase))
                        tsCBoxTarget.SelectedItem = "hs_5_0";
                    else if (0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(0, 2), "li", StringComparison.OrdinalIgnoreCase)
                        || 0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(toolStripComboBoxEntryPoint.Text.Length - 2, 2), "ls", StringComparison.OrdinalIgnoreCase))
                        tsCBoxTarget.SelectedItem = "lib_5_0";
                    else if (0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(0, 2), "tx", StringComparison.OrdinalIgnoreCase)
                        || 0 == String.Compare(toolStripComboBoxEntryPoint.Text.Substring(toolStripComboBoxEntryPoint.Text.Length - 2, 2), "tx", StringComparison.OrdinalIgnoreCase))
                        tsCBoxTarget.SelectedItem = "tx_1_0";
                }
                else
                {
                    // Names shorter than two letters cannot be tested, so ps_5_0 is preferred,
                    // with the first target as a fallback when ps_5_0 is not in the list.
                    if (tsCBoxTarget.Items.Contains("ps_5_0"))
                    {
                        tsCBoxTarget.SelectedItem = "ps_5_0";
                    }
                    else if (1 <= tsCBoxTarget.Items.Count)
                        tsCBoxTarget.SelectedIndex = 0;
                }
            }
        }


        /// <summary>
        /// Keeps the main window title in step with this form's visibility. The first call records
        /// the title the main window had, so it can be put back when the form is hidden. While the
        /// form is visible, the title shows the user's source path or "NEW Shader".
        /// </summary>
        private void ShowHideEvent(Object sender, EventArgs e)
        {
            if (strOriWndTitle == string.Empty)
                strOriWndTitle = MainForm.Instance.Text;

            if (this.Visible)
            {
                if (strSourceUser.Length > 0)
                {
                    MainForm.Instance.Text = "GPU PerfStudio - " + strSourceUser;
                }
                else
                    MainForm.Instance.Text = "GPU PerfStudio - NEW Shader";
            }
            else
            {
                MainForm.Instance.Text = strOriWndTitle;
            }
        }

        /// <summary>
        /// Deletes every file in strPath that matches a wildcard pattern. Null arguments return
        /// without doing anything. A missing directory or a locked file makes the framework call
        /// throw, and the exception is not caught here.
        /// </summary>
        private void DelFiles(string strPath, string strFileName)
        {
            if (strPath == null || strFileName == null)
                return;

            var oFiles = Directory.GetFiles(strPath, strFileName);
            foreach (var ofile in oFiles)
                File.Delete(ofile);
        }

        /// <summary>
        /// Mirrors the sync checkbox into bSyncAsicSelect. Unchecking clears strSyncAsic. Checking
        /// passes tsComboAsic2's current selection to SyncAsicCombos at once, if one is selected.
        /// </summary>
        private void TSCheckBoxSyncAsic_CheckedChanged(Object sender, EventArgs e)
        {
            bSyncAsicSelect = this.tsCheckBoxSyncAsic.Checked;
            if (!this.tsCheckBoxSyncAsic.Checked)
            {
                strSyncAsic = string.Empty;
                return;
            }
            else
            {
                //Force synchronization here
                if (this.tsComboAsic2.SelectedItem != null)
                    SyncAsicCombos(this.tsComboAsic2.SelectedItem.ToString());
            }
        }

        //Handles buffer update event
        private void HandleTextInserted(Object sender, EventArgs e)
        {
            // The whole buffer is rescanned on every insert without clearing the selection, so the
            // entry-point list follows edits and a typed choice is kept.
            PopulatePickEntryPoints(codeScintilla1.Text);
        }

        /// <summary>
        /// Uses the persisted source path rather than the in-memory field. If the file exists,
        /// Explorer's "/select," switch opens its folder with the file highlighted. If the file
        /// does not exist, nothing happens.
        /// </summary>
        protected void OpenContainingFolder(Object sender, EventArgs args)
        {
            string strSourceFile = string.Empty;
            string strWorkDir = string.Empty;

            GlobalSettings.Instance.GetStringData("SASourceUser", ref strSourceFile, ref strWorkDir);
            if (File.Exists(strSourceFile))
            {
                Process.Start("explorer.exe", "/select," + strSourceFile);
            }
        }

        /// <summary>
        /// Restores the panel count and the splitter positions saved by SAFormClosing. The
        /// positions are stored as ratios, so they fit the current size: a ratio of 0.4 on a
        /// 1000-pixel-wide container puts the splitter at 400.
        /// </summary>
        private void SAFormShown(Object sender, EventArgs e)
        {
            string strValue = string.Empty;
            string strWorkDir = string.Empty;
            float fHSMain = 0.0f;
            float fHS2nd = 0.0f;
            float fVS = 0.0f;

            GlobalSettings.Instance.GetStringData("SANumPanels", ref strValue, ref strWorkDir);
            GlobalSettings.Instance.GetFloatData("SAHorizontalSplitMain", ref fHSMain, ref strWorkDir);
            GlobalSettings.Instance.GetFloatData("SAHorizontalSplit2nd", ref fHS2nd, ref strWorkDir);
            GlobalSettings.Instance.GetFloatData("SAVerticalSplit", ref fVS, ref strWorkDir);
            if (0 < strValue.Length && tsComboBoxSelectPanels.Items.Contains(strValue))
                tsComboBoxSelectPanels.SelectedItem = strValue;

            // Only ratios in the range (0, 1] are applied. A missing value stays 0.0 and is
            // skipped. A NaN or infinity, saved from a zero-sized container, also fails these
            // comparisons and is skipped.
            if (0.0f < fHSMain && 1.0f >= fHSMain)
                this.SplitConTopMain.SplitterDistance = (int)(this.SplitConTopMain.Width * fHSMain);

            if (0.0f < fHS2nd && 1.0f >= fHS2nd)
                this.splitCtrlTop2nd.SplitterDistance = (int)(this.splitCtrlTop2nd.Width * fHS2nd);

            // Without a stored vertical ratio, the top area takes 65% of the form height: an
            // 800-pixel form gives 520.
            if (0.0f < fVS && 1.0f >= fVS)
                this.SplitCtrlFull.SplitterDistance = (int)(this.SplitCtrlFull.Height * fVS);
            else
                this.SplitCtrlFull.SplitterDistance = (int)(this.Size.Height * 0.65);
        }

        //Process bar showing while loop through asic list and calculate statistics
        private void MyTimerTick(Object sender, System.EventArgs eventArgs)
        {
            // The handler serves only myTimer, so ticks from any other sender are ignored.
            if (sender != myTimer)
                return;

            // While the background worker is busy, each tick either ends a run that took longer
            // than SA_COMPILE_TIMEOUT seconds since CliStartTime, or adds one dot to the progress
            // text.
            if (SAWorker != null && SAWorker.IsBusy)
            {
                // check for a long running timeout
                if (((DateTime.Now - CliStartTime).TotalSeconds) > SA_COMPILE_TIMEOUT)
                {
                    // On timeout the worker is cancelled and disposed, the input panel and toolbar
                    // are re-enabled, the timer stops, bCompiling is cleared and a notice is
                    // appended to the output.
                    SAWorker.CancelAsync();
                    SAWorker.Dispose();
                    SplitCtrlFull.Panel1.Enabled = true;
                    toolStripSAnalyzer.Enabled = true;
                    myTimer.Stop();
                    bCompiling = false;
                    strFullOutput = strFullOutput + "\r\nCompilatation timed out after " + SA_COMPILE_TIMEOUT + " seconds.\r\nYou may need to manually stop the compiler.";
                }
                else
                {
                    // The current run of dots in the output is replaced by itself plus one dot.
                    // The stored run then grows by one, so the next tick finds the new, longer
                    // run. For example, "..." becomes "....".
                    strFullOutput = strFullOutput.Replace(strProgressDots, strProgressDots + ".");
                    strProgressDots += ".";
                }
                FillOutput(false);
            }
            else
            {
                // Once the worker has finished, or does not exist, the timer stops and the UI is
                // unlocked. This is the path taken when a run ends normally.
                myTimer.Stop();
                SplitCtrlFull.Panel1.Enabled = true;
                toolStripSAnalyzer.Enabled = true;
            }
        }

        //We need to check the saved content when closing ShaderAnalyzer
        public void SAFormClosing(Object sender, FormClosingEventArgs e)
        {
            // PromptSaveCancel runs first, before the layout is saved.
            PromptSaveCancel();

            GlobalSettings.Instance.SetStringData("SANumPanels", tsComboBoxSelectPanels.Text);
            // Each splitter is saved as its first panel's share of the container. For example, 300
            // pixels of 1000 gives 0.3. A zero-sized container yields NaN or infinity, which
            // SAFormShown then ignores.
            GlobalSettings.Instance.SetFloatData("SAHorizontalSplitMain", ((float)SplitConTopMain.Panel1.Width / (float)SplitConTopMain.Width));
            GlobalSettings.Instance.SetFloatData("SAHorizontalSplit2nd", ((float)splitCtrlTop2nd.Panel1.Width / (float)splitCtrlTop2nd.Width));
            GlobalSettings.Instance.SetFloatData("SAVerticalSplit", ((float)SplitCtrlFull.Panel1.Height / (float)SplitCtrlFull.Height));
            GlobalSettings.Instance.SerializeSettings();
        }

        /// <summary>
        /// Builds the shared ten-color scale and applies it to the three occupancy toolstrips, then
        /// fixes their sizes by the UI scale. ColorList must be filled here before AdjustToolStrip
        /// indexes into it.
        /// </summary>
        private void SetRefTableInfo()
        {
            int i = 0;
            int j = 0;

            //Fix DataGrid and LDSGraph part
            WaveFullSplitContainer.SplitterDistance = (int)(fUiScale * 430);
            WaveFullSplitContainer.IsSplitterFixed = true;

            //Prepare the Color List and Set Color Codes To Perf Buttons
            ColorList.Add(Color.FromArgb(156, 255, 148));
            ColorList.Add(Color.FromArgb(177, 255, 150));
            ColorList.Add(Color.FromArgb(187, 255, 149));
            ColorList.Add(Color.FromArgb(202, 255, 148));
            ColorList.Add(Color.FromArgb(234, 255, 128));
            ColorList.Add(Color.FromArgb(255, 255, 127));
            ColorList.Add(Color.FromArgb(255, 237, 128));
            ColorList.Add(Color.FromArgb(255, 192, 128));
            ColorList.Add(Color.FromArgb(255, 149, 128));
            ColorList.Add(Color.FromArgb(255, 128, 128));

            //Set Color Codes To Perf Buttons
            for (i = 0; i < toolStripLDS.Items.Count; i++)
            {
                // Items are recognized by their exact runtime type name, so other toolstrip items
                // and any subclasses are left uncolored. j advances for every item, so the color
                // index always equals the item's position; positions beyond 9 get no color.
                if (string.Equals("Client.ToolStripPerfButton", toolStripLDS.Items[i].GetType().ToString()) && j <= 9)
                {
                    toolStripLDS.Items[i].BackColor = ColorList[j];
                    ((ToolStripPerfButton)toolStripLDS.Items[i]).FlatAppearance.BorderColor = Color.Black;
                    ((ToolStripPerfButton)toolStripLDS.Items[i]).FlatAppearance.BorderSize = 0;
                }
                // The loop runs over toolStripLDS's item count, so the VGPR and SGPR strips are
                // colored only up to that many items. The bound checks keep a shorter strip from
                // being indexed past its end.
                if (i < toolStripVGPRs.Items.Count && string.Equals("Client.ToolStripPerfButton", toolStripVGPRs.Items[i].GetType().ToString()) && j <= 9)
                {
                    toolStripVGPRs.Items[i].BackColor = ColorList[j];
                    ((ToolStripPerfButton)toolStripVGPRs.Items[i]).FlatAppearance.BorderColor = Color.Black;
                    ((ToolStripPerfButton)toolStripVGPRs.Items[i]).FlatAppearance.BorderSize = 0;
                }
                if (i < toolStripSGPRs.Items.Count && string.Equals("Client.ToolStripPerfButton", toolStripSGPRs.Items[i].GetType().ToString()) && j <= 9)
                {
                    toolStripSGPRs.Items[i].BackColor = ColorList[j];
                    ((ToolStripPerfButton)toolStripSGPRs.Items[i]).FlatAppearance.BorderColor = Color.Black;
                    ((ToolStripPerfButton)toolStripSGPRs.Items[i]).FlatAppearance.BorderSize = 0;
                }

                j++;
            }

            //Fix size of the wavefront occupuancy stuff
            toolStripSGPRs.Height = (int)(fUiScale * 35);
            toolStripVGPRs.Height = (int)(fUiScale * 35);
            toolStripLDS.Height = (int)(fUiScale * 35);

            WaveToolBarsSplitContainer.Height = (int)(fUiScale * 118);
            tbWaveInfo.Width = (int)(fUiScale * 845);
            panelWaveInfo.Height = (int)(fUiScale * 80);
            AsicPanel.Height = (int)(fUiScale * 21);
            // The LDS resize handler is called directly with null arguments so the toolstrips are
            // laid out again after the size changes above.
            this.toolStripLDS_Resize(null, null);
        }

        //Adjust toolstrip according to the current asic
        private void AdjustToolStrip(ToolStrip oToolString, string strAsicFamily, string strAsicDev, string strShaderFormat)
        {
            // Builds the SGPR bucket table for the given ASIC and relabels toolStripSGPRs to
            // match. Row 0 holds the waves per SIMD, and row 1 holds each bucket's upper SGPR
            // bound, where 0 marks the last, open-ended bucket.
            arrSgprsSimdLvl = null;

            oToolString = toolStripSGPRs;
            // The ASIC family is checked first, so a family containing "IP v6" or "IP v7" uses the
            // seven-bucket table whatever the device name. Iceland and Tonga use four buckets, and
            // every other ASIC uses three.
            if (strAsicFamily.Contains("IP v6") || strAsicFamily.Contains("IP v7"))
            {
                arrSgprsSimdLvl = new int[, ] { { 10, 9, 8, 7, 6, 5, 4 }, { 46, 54, 62, 70, 78, 94, 0 } };
            }
            else if ("Iceland" == strAsicDev || "Tonga" == strAsicDev)
            {
                arrSgprsSimdLvl = new int[, ] { { 10, 8, 6, 5 }, { 62, 78, 94, 0 } };
            }
            else
            {
                arrSgprsSimdLvl = new int[, ] { { 10, 8, 7 }, { 78, 94, 0 } };
            }


            int nIndex = -1;
            int fTotalWidth = 0;
            // Every item must be a ToolStripPerfButton, or the foreach cast throws. Buttons beyond
            // the table's column count are hidden, and the strip's width becomes the sum of the
            // visible buttons' widths.
            foreach (ToolStripPerfButton tempItem in oToolString.Items)
            {
                nIndex++;

                if (nIndex >= arrSgprsSimdLvl.GetLength(1))
                    tempItem.Visible = false;
                else
                {
                    tempItem.Visible = true;
                    fTotalWidth += tempItem.Width;

                    // Labels read as a range built from neighboring bounds. For Iceland they are
                    // "10 <=62", "8 63-78", "6 79-94" and "5 94<", each with a line break after
                    // the wave count.
                    if (0 == nIndex)
                        tempItem.Text = arrSgprsSimdLvl[0, nIndex].ToString() + "\r\n<=" + arrSgprsSimdLvl[1, nIndex].ToString();
                    else
                    {
                        if (0 == arrSgprsSimdLvl[1, nIndex])
                            tempItem.Text = arrSgprsSimdLvl[0, nIndex].ToString() + "\r\n" + arrSgprsSimdLvl[1, nIndex - 1].ToString() + "<";
                        else
                            tempItem.Text = arrSgprsSimdLvl[0, nIndex].ToString() + "\r\n" + (arrSgprsSimdLvl[1, nIndex - 1] + 1).ToString() + "-" + arrSgprsSimdLvl[1, nIndex].ToString();
                    }

                    // The color is taken from ColorList at 10 minus the wave count, so in the
                    // default table 10, 8 and 7 waves use entries 0, 2 and 3. ColorList must
                    // already be filled, which SetRefTableInfo does.
                    tempItem.BackColor = ColorList[10 - arrSgprsSimdLvl[0, nIndex]];
                }
            }

            oToolString.Width = fTotalWidth;
        }
    }
}
