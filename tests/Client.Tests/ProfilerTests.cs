/*
 * Tests the profiler features from the main window against a StandInServer: the Frame Profiler
 * panel and its counter tree, the profile window, the shader analyzer with the ShaderCompiler
 * program as its compiler, and the thread-trace view, followed by direct checks on profile XML
 * parsing. Most tests start with OpenPanel or Connect, which start a server, connect, pause and
 * wait until paused, because profiling works on a paused frame. Controls are reached through
 * Field, which reads private fields by name, and a few private methods are called by reflection.
 * WithDialogs closes every message box a step opens and keeps the status bar text in messages, so
 * tests can check that no message or only a given one appeared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LANLETRAThreadTraceVisualizer;
using StandIn;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;
using static Client.Tests.TestHelpers;

namespace Client.Tests
{
    /// <summary>
    /// The profiler's jobs from the program's start, against the stand-in server: the Frame
    /// Profiler panel, the profile window, the shader analyzer (with the stand-in compiler) and
    /// the thread-trace view; then the rules they rest on.
    /// </summary>
    public class ProfilerTests : IDisposable
    {
        /// <summary>
        /// A small HLSL pixel shader with entry point mainPS; the error test makes a broken copy of
        /// it by replacing "return color".
        /// </summary>
        private const string PixelShader = "Texture2D tex : register(t0);\nSamplerState samp : register(s0);\n\n"
            + "float4 mainPS(float2 uv : TEXCOORD0) : SV_Target\n{\n    float4 color = tex.Sample(samp, uv);\n"
            + "    return color * 0.5 + 0.25;\n}\n";

        /// <summary>
        /// One temp folder holds the settings folders and every file the tests write.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ProfilerTests");
        /// <summary>
        /// Each entry is the status bar text seen when a message box was closed; Open shows them
        /// when a window fails to appear.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        private MainForm mainForm;
        private StandInServer server;

        public ProfilerTests() => UiThread.Run(() =>
        {
            // Keep the tests' settings and files out of the user's folders.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
            // Created up front so tests can write shader, selection and profile files straight
            // into it.
            Directory.CreateDirectory(folder);
            // The shader analyzer runs the ShaderCompiler assembly as its compiler.
            GlobalSettings.Instance.SetStringData("SACompilerPath", typeof(StandIn.ShaderCompiler.Program).Assembly.Location);
            GlobalSettings.Instance.SetIntData("PauseDelay", 0);
            GlobalSettings.Instance.SetAnyData("AutocaptureEnabled", false);
            mainForm = new MainForm();
            mainForm.Show();
        });

        public void Dispose() => UiThread.Run(() =>
        {
            ConnectionManager.Instance.Disconnect();
            mainForm.Close();
            if (server != null)
            {
                server.Stop();
            }
        });

        [Fact]
        public void CounterTreeChecksCountersAndASelectionIsSavedAndLoaded() => UiThread.Run(() =>
        {
            ProfileMonitorPublic panel = OpenPanel();
            TreeNode root = Field<TreeView>(panel, "counterTree").Nodes[0];
            TreeNode timing = root.Nodes["Timing"];
            ListBox selected = Field<ListBox>(panel, "selectedCountersListBox");

            // A category checks all its counters; a counter unchecked leaves it and the root partial.
            ClickImage(panel, timing);
            // Image indices are 0 unchecked, 1 partial, 2 checked; clicking Timing checks it and
            // both of its counters.
            Assert.Equal(new[] { 2, 2, 2 }, new[] { timing.ImageIndex, timing.Nodes[0].ImageIndex, timing.Nodes[1].ImageIndex });
            ClickImage(panel, timing.Nodes[0]);
            // Unchecking the first counter leaves it at 0 and makes Timing and the root partial
            // (1).
            Assert.Equal(new[] { 1, 1, 0 }, new[] { root.ImageIndex, timing.ImageIndex, timing.Nodes[0].ImageIndex });
            Assert.Equal(new[] { "GPUBusy" }, selected.Items.Cast<Counter>().Select(c => c.Name));
            // The server receives the selection by counter index, so only GPUBusy's 1 remains.
            Assert.Equal(new[] { 1 }, server.Game.SelectedCounters);

            string file = Path.Combine(folder, "selection.csl");
            string error;
            Assert.True(panel.SaveData(file, out error));
            // Clicking the partial root clears every counter, both in the list and on the server.
            ClickImage(panel, root);
            Assert.Empty(selected.Items);
            Assert.Empty(server.Game.SelectedCounters);
            // Loading restores the list and the server's selection, and Timing goes back to
            // partial.
            Assert.True(panel.LoadData(file, out error));
            Assert.Equal(new[] { "GPUBusy" }, selected.Items.Cast<Counter>().Select(c => c.Name));
            Assert.Equal(new[] { 1 }, server.Game.SelectedCounters);
            Assert.Equal(1, timing.ImageIndex);
        });

        [Fact]
        public void AnalyzeSaysWhatBoundsTheFrame() => UiThread.Run(() =>
        {
            ProfileMonitorPublic panel = OpenPanel();
            // The monitor button runs the analysis; WithDialogs closes any box it opens.
            WithDialogs(() => Field<Button>(panel, "monitorButton").PerformClick());
            string result = Field<TextBox>(panel, "resultTextBox").Text;
            // Filtering the draw calls out makes the stand-in's frame much faster, while its GPU is
            // mostly idle.
            Assert.StartsWith("Application is bound by draw operations, but the GPU is not fully utilized.", result);
            // The result counts every draw call of the server's frame.
            Assert.Contains("Draw calls = " + server.Game.DrawCalls.Count, result);
            Assert.Equal(100, Field<ProgressBar>(panel, "gpuBar").Value);
            // The draw filter used during the analysis is off again afterwards.
            Assert.False(server.Game.DrawFilter);
            // An empty list means the analysis opened no message box.
            Assert.Empty(messages);

            // The panel keeps its layout across a pause.
            Rectangle perFrame = Field<GroupBox>(panel, "groupBox1").Bounds;
            TimeControlManager.Instance.Play();
            WithDialogs(() => TimeControlManager.Instance.Pause());
            Assert.Equal(perFrame, Field<GroupBox>(panel, "groupBox1").Bounds);
        });

        [Fact]
        public void ProfileWindowShowsComparesNamesSavesAndLoadsProfiles() => UiThread.Run(() =>
        {
            ProfileMonitorPublic panel = OpenPanel();
            TreeNode root = Field<TreeView>(panel, "counterTree").Nodes[0];
            Button profile = Field<Button>(panel, "profileButton");
            // Profiling with no counter selected shows this message and opens no window.
            WithDialogs(() => profile.PerformClick());
            Assert.Equal(new[] { "Please select at least one counter before profiling." }, messages);
            Assert.Empty(Documents<ProfileWindow>());

            ClickImage(panel, root.Nodes["Timing"]);
            WithDialogs(() => profile.PerformClick());
            ProfileWindow window = Documents<ProfileWindow>().Single();
            DataGridView grid = Field<DataGridView>(window, "profileDataGridView");
            // One row per draw call of the server's frame.
            Assert.Equal(server.Game.DrawCalls.Count, grid.Rows.Count);
            // Three fixed columns, then one per selected counter with its unit.
            Assert.Equal(new[] { "Draw Call", "Call", "Parameters", "GPUTime (ms)", "GPUBusy (%)" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            Assert.True((double)grid.Rows[0].Cells[3].Value > 0);

            // A second profile is compared with the first, the base.
            double baseTime = (double)grid.Rows[0].Cells[3].Value;
            WithDialogs(() => Field<ToolStripButton>(window, "profileButton").PerformClick());
            // Column 4 now holds the difference from the base instead of GPUBusy.
            Assert.Equal("GPUTime (ms) vs Base Profile", grid.Columns[4].HeaderText);
            // Compared to 9 decimal places, e.g. 0.30 now against a 0.25 base gives 0.05.
            Assert.Equal((double)grid.Rows[0].Cells[3].Value - baseTime, (double)grid.Rows[0].Cells[4].Value, 9);

            ToolStripComboBox profiles = Field<ToolStripComboBox>(window, "profileComboBox");
            profiles.Text = "Tuned";
            // Rename gives the current profile the name typed into the combo box.
            Field<ToolStripButton>(window, "renameButton").PerformClick();
            Assert.Equal(new[] { "Base Profile", "Tuned" }, profiles.Items.Cast<string>());

            // Saved through the window that the File menu works on: the shown tab.
            string file = Path.Combine(folder, "profiles.pds");
            string error;
            // GetFileWindow is private and is called by reflection; it must return the shown
            // profile window.
            ClientWindow fileWindow = (ClientWindow)typeof(MainForm).GetMethod("GetFileWindow", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mainForm, null);
            Assert.Same(window, fileWindow);
            Assert.True(fileWindow.SaveData(file, out error));
            mainForm.LoadFile(file);
            ProfileWindow loaded = Documents<ProfileWindow>().Single(w => w != window);
            DataGridView loadedGrid = Field<DataGridView>(loaded, "profileDataGridView");
            Assert.Equal("Tuned", Field<ToolStripComboBox>(loaded, "profileComboBox").Text);
            // Row 1's comparison value survives the save and load.
            Assert.Equal(grid.Rows[1].Cells[4].Value, loadedGrid.Rows[1].Cells[4].Value);
            Assert.EndsWith("(profiles.pds)", loaded.TabText);
            // A profile loaded from a file shows the file name in its tab and cannot profile
            // again.
            Assert.False(Field<ToolStripButton>(loaded, "profileButton").Enabled);
        });

        [Fact]
        public void ShaderAnalyzerLoadsPicksEntryAndTargetCompilesSavesAndStartsNew() => UiThread.Run(() =>
        {
            ShaderAnalyzerForm analyzer = OpenShaderAnalyzer();
            string source = Path.Combine(folder, "shader.hlsl");
            File.WriteAllText(source, PixelShader);
            string error;
            Assert.True(analyzer.LoadData(source, out error));
            // Loading picks mainPS as the entry point and a pixel shader target.
            Assert.Equal("mainPS", Field<ToolStripComboBox>(analyzer, "toolStripComboBoxEntryPoint").Text);
            Assert.Equal("ps_5_0", Field<ToolStripComboBox>(analyzer, "tsCBoxTarget").Text);

            Compile(analyzer);
            // The second and third editors hold the two compiled outputs.
            Assert.Contains("Compile succeeded.", Text(analyzer, "resultScintilla1"));
            Assert.Contains("sample r0", Text(analyzer, "codeScintilla2"));
            Assert.Contains("image_sample", Text(analyzer, "codeScintilla3"));
            Field<TabControl>(analyzer, "tabControlBottom").SelectedIndex = 1;
            // The statistics are on the second bottom tab, one row per statistic.
            DataGridViewRow usedVgprs = Field<DataGridView>(analyzer, "StatsDataGrid").Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "Used VGPRs");
            // Every column after the name shows 14 Used VGPRs.
            Assert.Equal(new object[] { "14", "14", "14" }, usedVgprs.Cells.Cast<DataGridViewCell>().Skip(1).Select(c => c.Value));
            Field<TabControl>(analyzer, "tabControlBottom").SelectedIndex = 2;
            // The constraint table on the third tab, first row, second cell, must read 10.
            Assert.Equal(10, Field<DataGridView>(analyzer, "dgvEffectiveConstraint").Rows[0].Cells[1].Value);

            // Save writes the edited code back; Save As makes the copy the analyzer's file.
            Field<MyScintilla>(analyzer, "codeScintilla1").Text += "// edited\n";
            // Editing the source shows the outdated label.
            Assert.True(Field<ToolStripLabel>(analyzer, "toolStripLblOutdated1").Available);
            Field<ToolStripButton>(analyzer, "tsBtnSave").PerformClick();
            // Save writes the edited text back to the loaded file.
            Assert.EndsWith("// edited\n", File.ReadAllText(source));
            string copy = Path.Combine(folder, "copy.hlsl");
            Assert.True(analyzer.SaveData(copy, out error));
            Assert.Equal(File.ReadAllText(source), File.ReadAllText(copy));
            // After Save As, the copy becomes the analyzer's file and its name shows in the tab.
            Assert.Equal("Shader Analyzer - copy.hlsl", analyzer.TabText);

            Field<ToolStripButton>(analyzer, "tsBtnNew").PerformClick();
            // New empties the editors and the list of entry points.
            Assert.Equal(string.Empty, Text(analyzer, "codeScintilla1"));
            Assert.Equal(string.Empty, Text(analyzer, "codeScintilla2"));
            Assert.Empty(Field<ToolStripComboBox>(analyzer, "toolStripComboBoxEntryPoint").Items);
        });

        [Fact]
        public void ThreadTraceViewDrawsTheTraceAndGoesBackThroughItsViews() => UiThread.Run(() =>
        {
            Connect();
            ThreadVisualizationWindow window = Open<ThreadVisualizationWindow>(() => Manager().OpenThreadVisualizationWindow());
            ThreadTraceVisualizer visualizer = Field<ThreadTraceVisualizer>(window, "visualizer");
            Button back = Field<Button>(window, "backButton");
            // Both counts must be positive, with no leading zero.
            Assert.Matches("^[1-9][0-9]* waves, [1-9][0-9]* instructions$", mainForm.StatusBarText);
            // Back starts disabled, since no view has changed yet.
            Assert.False(back.Enabled);

            CheckBox shaderEngine = Descendants(visualizer).OfType<CheckBox>().Single(c => c.Text == "Shader Engine");
            CheckBox simd = Descendants(visualizer).OfType<CheckBox>().Single(c => c.Text == "Simd");
            shaderEngine.Checked = false;
            simd.Checked = false;
            // Each unchecked box is a view change that Back can undo.
            Assert.True(back.Enabled);

            // The first Back undoes the last change, so Simd is checked again.
            back.PerformClick();
            Assert.True(shaderEngine.Checked == false && simd.Checked);
            // The second Back undoes the first change, leaving the history empty.
            back.PerformClick();
            Assert.True(shaderEngine.Checked && simd.Checked);
            Assert.False(back.Enabled);
        });

        // The rules the jobs rest on

        [Fact]
        public void SeveralRunsAreAveragedAndShowTheirSpread() => UiThread.Run(() =>
        {
            ProfileMonitorPublic panel = OpenPanel();
            ClickImage(panel, Field<TreeView>(panel, "counterTree").Nodes[0].Nodes["Timing"]);
            WithDialogs(() => Field<Button>(panel, "profileButton").PerformClick());
            ProfileWindow window = Documents<ProfileWindow>().Single();
            // The run count is picked as the string item "3".
            Field<ToolStripComboBox>(window, "runsComboBox").SelectedItem = "3";
            WithDialogs(() => Field<ToolStripButton>(window, "profileButton").PerformClick());

            DataGridView grid = Field<DataGridView>(window, "profileDataGridView");
            // With several runs, a standard deviation column follows the averaged time, and the
            // comparison moves one column right.
            Assert.Equal(new[] { "GPUTime (ms)", "GPUTime (ms) Std Dev", "GPUTime (ms) vs Base Profile" }, grid.Columns.Cast<DataGridViewColumn>().Skip(3).Take(3).Select(c => c.HeaderText));
            // The stand-in's times vary a little from run to run; the draw call numbers do not.
            Assert.True((double)grid.Rows[0].Cells[4].Value > 0);
            Assert.Equal(server.Game.DrawCalls[0].Index, Convert.ToInt32(grid.Rows[0].Cells[0].Value));
            // The base profile came from a single run, so it stays marked as one run.
            Assert.Equal("Base: Base Profile (1 run(s))", Field<ToolStripLabel>(window, "baseLabel").Text);
        });

        [Fact]
        public void ShaderAnalyzerShowsTheCompilersErrors() => UiThread.Run(() =>
        {
            ShaderAnalyzerForm analyzer = OpenShaderAnalyzer();
            string source = Path.Combine(folder, "broken.hlsl");
            // The added parenthesis is never closed, so the compiler reports a syntax error.
            File.WriteAllText(source, PixelShader.Replace("return color", "return (color"));
            string error;
            Assert.True(analyzer.LoadData(source, out error));
            Compile(analyzer);
            Assert.Contains("Compile failed.", Text(analyzer, "resultScintilla1"));
            // The compiler names its own copy of the file, with an _SA suffix, and the line of the
            // error.
            Assert.Contains("broken_SA.hlsl(8): error X3000: syntax error: unexpected '}'", Text(analyzer, "resultScintilla2"));
            // A failed compile leaves the output editor empty.
            Assert.Equal(string.Empty, Text(analyzer, "codeScintilla2"));

            File.WriteAllText(source, PixelShader);
            Assert.True(analyzer.LoadData(source, out error));
            // An entry point that the source lacks is passed on, and the compiler's error is
            // shown.
            Field<ToolStripComboBox>(analyzer, "toolStripComboBoxEntryPoint").Text = "mainVS";
            Compile(analyzer);
            Assert.Contains("error X3501: 'mainVS': entrypoint not found", Text(analyzer, "resultScintilla2"));
        });

        [Fact]
        public void ProfileXmlIsRejectedUnlessEveryDrawCallHasOneRow() => UiThread.Run(() =>
        {
            string error;
            // A reply that is not profile XML is refused, and its text is kept in the error.
            Assert.False(ProfileDataSet.FromXML("Error: the application is not paused", NewProfileData(), out error));
            Assert.Equal("Invalid profile data set. Error: the application is not paused", error);
            // Two draw calls but one value row are refused as a count mismatch.
            Assert.False(ProfileDataSet.FromXML(ProfileXml(2, 1), NewProfileData(), out error));
            Assert.Equal("Profiler xml profile and draw call list counts do not match.", error);
            // An empty drawcalllist node placed before the rows makes the reply invalid.
            Assert.False(ProfileDataSet.FromXML(ProfileXml(2, 2).Replace("<DrawCall>", "<drawcalllist/><DrawCall>"), NewProfileData(), out error));
            Assert.Equal("Profile xml does not contain a valid drawcalllist node.", error);
            // With no draw calls at all, the simplified parser returns null and gives a reason.
            Assert.Null(ProfileDataSet.FromXMLSimplified(ProfileXml(0, 0), out error));
            Assert.Equal("Profiling failed: No drawcalls were found in the results", error);

            // Counter columns get their usage; a value that is no number is kept as NaN.
            ProfileData data = NewProfileData();
            Assert.True(ProfileDataSet.FromXML(ProfileXml(2, 2).Replace("<GPUBusy>50</GPUBusy>", "<GPUBusy>n/a</GPUBusy>"), data, out error));
            // GPUTime is a known counter with usage milliseconds, so it gets "(ms)"; GPUBusy has
            // no counter in the list, so it has no unit.
            Assert.Equal(new[] { "ID", "GPUTime (ms)", "GPUBusy" }, data.ProfilerDataHeaders);
            // Row 1 holds ID 2, whose GPUTime is 2 × 0.125 = 0.25.
            Assert.Equal(0.25, data.ProfileDataTable[1][1].DoubleData);
            Assert.True(double.IsNaN(data.ProfileDataTable[1][2].DoubleData));
        });

        // Helpers

        private static ProfileData NewProfileData()
        {
            ProfileData data = new ProfileData();
            // Only GPUTime is known, with the usage that gives its column the "(ms)" unit.
            data.Counters = new List<Counter> { new Counter { Name = "GPUTime", Usage = "milliseconds" } };
            return data;
        }

        /// <summary>
        /// A profile reply with drawCalls draw calls and rows rows of values.
        /// </summary>
        private static string ProfileXml(int drawCalls, int rows)
        {
            string xml = "<?xml version='1.0' encoding='ISO-8859-1'?><XML src='Profiler.xml'><drawcalllist>";
            for (int i = 1; i <= drawCalls; i++)
            {
                // Every draw call has index i from 1 upward, plus the same call, parameters and
                // vertex shader hash.
                xml += "<drawcall><index>" + i + "</index><call>Draw</call><parameters>3, 0</parameters><hash><VS>0x1</VS></hash></drawcall>";
            }
            xml += "</drawcalllist>";
            for (int i = 1; i <= rows; i++)
            {
                // Row i has ID i, GPUTime i × 0.125 and GPUBusy 50; two rows give 0.125 and 0.25.
                xml += "<DrawCall><ID>" + i + "</ID><GPUTime>" + (i * 0.125) + "</GPUTime><GPUBusy>50</GPUBusy></DrawCall>";
            }
            return xml + "</XML>";
        }

        /// <summary>
        /// Connects to a new stand-in server, pauses, and opens the Frame Profiler panel with no
        /// counter selected.
        /// </summary>
        private ProfileMonitorPublic OpenPanel()
        {
            Connect();
            ProfileMonitorPublic panel = Open<ProfileMonitorPublic>(() => Manager().Profile());
            TreeNode root = Field<TreeView>(panel, "counterTree").Nodes[0];
            // Anything other than 0 means some counter is still selected; one click on a partial
            // root clears it, as the counter-tree test shows.
            if (root.ImageIndex != 0)
            {
                ClickImage(panel, root);
            }
            return panel;
        }

        private void Connect()
        {
            // A new server each time; Dispose stops only the last one.
            server = new StandInServer(0);
            server.Start();
            RemoteSession(server);
            ConnectionManager.Instance.Connect();
            // Pause runs inside WithDialogs, and the wait makes sure the client counts itself
            // paused before profiling.
            WithDialogs(() => TimeControlManager.Instance.Pause());
            WaitFor(() => TimeControlManager.Instance.Paused);
        }

        private ShaderAnalyzerForm OpenShaderAnalyzer()
        {
            // The compiler's worker reports back on the window's thread.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            return Open<ShaderAnalyzerForm>(() => Manager().OpenShaderAnalyzerWindow());
        }

        private static void Compile(ShaderAnalyzerForm analyzer)
        {
            Field<ToolStripButton>(analyzer, "tsBtnCompile").PerformClick();
            // Compile has finished once the tool strip is enabled again and bCompiling is false.
            WaitFor(() => Field<ToolStrip>(analyzer, "toolStripSAnalyzer").Enabled && !Field<bool>(analyzer, "bCompiling"));
        }

        private static string Text(ShaderAnalyzerForm analyzer, string editor)
        {
            return Field<MyScintilla>(analyzer, editor).Text;
        }

        /// <summary>
        /// The main window's window manager.
        /// </summary>
        private ClientWindowManager Manager()
        {
            return TraceViewManager.Instance.ClientWindowManager;
        }

        private T Open<T>(Action open) where T : FeatureViewer
        {
            WithDialogs(open);
            // If the window never appears, the closed messages become the assertion's text.
            Assert.True(Documents<T>().Any(), string.Join("\n", messages));
            // Last is the newest document of that type.
            return Documents<T>().Last();
        }

        private IEnumerable<T> Documents<T>()
        {
            return mainForm.Controls.OfType<DockPanel>().Single().Contents.OfType<T>();
        }

        /// <summary>
        /// Clicks the check box image in front of a counter tree node.
        /// </summary>
        private static void ClickImage(ProfileMonitorPublic panel, TreeNode node)
        {
            node.EnsureVisible();
            // The point is 8 pixels left of the node's text, level with its middle, which is where
            // the check box image sits.
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, node.Bounds.Left - 8, node.Bounds.Top + node.Bounds.Height / 2, 0);
            // The private click handler is called directly, with the tree as the sender.
            typeof(ProfileMonitorPublic).GetMethod("CounterTree_MouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, new object[] { node.TreeView, click });
        }

        /// <summary>
        /// Runs the action while a timer closes the message boxes it opens, noting their message
        /// (the status bar shows it). Progress dialogs close themselves.
        /// </summary>
        private void WithDialogs(Action action)
        {
            HashSet<Form> answered = new HashSet<Form>();
            // Named in full because System.Threading, imported here, has a Timer of its own.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                    // Add returns false for a form already seen, so each message box is noted and
                    // closed only once.
                    if (top != null && !(top is ProgressDialog) && answered.Add(top))
                    {
                        messages.Add(mainForm.StatusBarText);
                        top.BeginInvoke(new MethodInvoker(top.Close));
                    }
                };
                timer.Start();
                action();
            }
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            // Depth-first: each control comes before its own children.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        private static T Field<T>(object owner, string name)
        {
            // The name must be a private instance field declared on the owner's runtime type.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

    }
}
