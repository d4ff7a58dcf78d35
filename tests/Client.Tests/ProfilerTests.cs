using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The shader analyzer with the stand-in compiler, and the profile data rules: these need no
    /// server.
    /// </summary>
    public class ShaderAnalyzerTests : IDisposable
    {
        private const string PixelShader = "Texture2D tex : register(t0);\nSamplerState samp : register(s0);\n\n"
            + "float4 mainPS(float2 uv : TEXCOORD0) : SV_Target\n{\n    float4 color = tex.Sample(samp, uv);\n"
            + "    return color * 0.5 + 0.25;\n}\n";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "ShaderAnalyzerTests");
        private readonly ShaderAnalyzerForm analyzer;

        public ShaderAnalyzerTests()
        {
            // The compiler's worker reports back on the window's thread.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Directory.CreateDirectory(folder);
            analyzer = new ShaderAnalyzerForm();
        }

        public void Dispose()
        {
            analyzer.Dispose();
        }

        [Fact]
        public void ShaderAnalyzerLoadsCompilesSavesAndStartsNew()
        {
            string source = Path.Combine(folder, "shader.hlsl");
            File.WriteAllText(source, PixelShader);
            string error;
            Assert.True(analyzer.LoadData(source, out error));
            Assert.Equal("mainPS", Field<ToolStripComboBox>(analyzer, "toolStripComboBoxEntryPoint").Text);
            Assert.Equal("ps_5_0", Field<ToolStripComboBox>(analyzer, "tsCBoxTarget").Text);

            Compile();
            Assert.Contains("Compile succeeded.", Text("resultScintilla1"));
            Assert.Contains("sample r0", Text("codeScintilla2"));
            Assert.Contains("image_sample", Text("codeScintilla3"));
            Assert.Equal(new[] { "StandIn-A", "StandIn-B", "StandIn-C" }, Field<ToolStripComboBox>(analyzer, "tsComboAsic3").Items.Cast<string>());
            Field<TabControl>(analyzer, "tabControlBottom").SelectedIndex = 1;
            DataGridViewRow usedVgprs = Field<DataGridView>(analyzer, "StatsDataGrid").Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "Used VGPRs");
            Assert.Equal("10", usedVgprs.Cells[1].Value);
            Field<TabControl>(analyzer, "tabControlBottom").SelectedIndex = 2;
            Assert.Equal(10, Field<DataGridView>(analyzer, "dgvEffectiveConstraint").Rows[0].Cells[1].Value);

            // Save writes the edited code back; Save As makes the copy the analyzer's file.
            Field<MyScintilla>(analyzer, "codeScintilla1").Text += "// edited\n";
            Assert.True(Field<ToolStripLabel>(analyzer, "toolStripLblOutdated1").Available);
            Field<ToolStripButton>(analyzer, "tsBtnSave").PerformClick();
            Assert.EndsWith("// edited\n", File.ReadAllText(source));
            string copy = Path.Combine(folder, "copy.hlsl");
            Assert.True(analyzer.SaveData(copy, out error));
            Assert.Equal(File.ReadAllText(source), File.ReadAllText(copy));
            Assert.Equal(copy, Field<string>(analyzer, "strSourceUser"));

            Field<ToolStripButton>(analyzer, "tsBtnNew").PerformClick();
            Assert.Equal(string.Empty, Text("codeScintilla1"));
            Assert.Equal(string.Empty, Text("codeScintilla2"));
            Assert.Empty(Field<ToolStripComboBox>(analyzer, "toolStripComboBoxEntryPoint").Items);
        }

        [Fact]
        public void ShaderAnalyzerShowsTheCompilersErrors()
        {
            string source = Path.Combine(folder, "broken.hlsl");
            File.WriteAllText(source, PixelShader.Replace("return color", "return (color"));
            string error;
            Assert.True(analyzer.LoadData(source, out error));
            Compile();
            Assert.Contains("Compile failed.", Text("resultScintilla1"));
            Assert.Contains("broken_SA.hlsl(8): error X3000: syntax error: unexpected '}'", Text("resultScintilla2"));
            Assert.Equal(string.Empty, Text("codeScintilla2"));

            Field<MyScintilla>(analyzer, "codeScintilla1").Text = PixelShader;
            Field<ToolStripComboBox>(analyzer, "toolStripComboBoxEntryPoint").Text = "mainVS";
            Compile();
            Assert.Contains("error X3501: 'mainVS': entrypoint not found", Text("resultScintilla2"));
        }

        [Fact]
        public void ProfileXmlIsRejectedUnlessEveryDrawCallHasOneRow()
        {
            string error;
            Assert.False(ProfileDataSet.FromXML("Error: the application is not paused", NewProfileData(), out error));
            Assert.Equal("Invalid profile data set. Error: the application is not paused", error);
            Assert.False(ProfileDataSet.FromXML(ProfileXml(2, 1), NewProfileData(), out error));
            Assert.Equal("Profiler xml profile and draw call list counts do not match.", error);
            Assert.False(ProfileDataSet.FromXML(ProfileXml(2, 2).Replace("<DrawCall>", "<drawcalllist/><DrawCall>"), NewProfileData(), out error));
            Assert.Equal("Profile xml does not contain a valid drawcalllist node.", error);
            Assert.Null(ProfileDataSet.FromXMLSimplified(ProfileXml(0, 0), out error));
            Assert.Equal("Profiling failed: No drawcalls were found in the results", error);

            // Counter columns get their usage; a value that is no number is kept as NaN.
            ProfileData data = NewProfileData();
            Assert.True(ProfileDataSet.FromXML(ProfileXml(2, 2).Replace("<GPUBusy>50</GPUBusy>", "<GPUBusy>n/a</GPUBusy>"), data, out error));
            Assert.Equal(new[] { "ID", "GPUTime (ms)", "GPUBusy" }, data.ProfilerDataHeaders);
            Assert.Equal(0.25, data.ProfileDataTable[1][1].DoubleData);
            Assert.True(double.IsNaN(data.ProfileDataTable[1][2].DoubleData));
        }

        private static ProfileData NewProfileData()
        {
            ProfileData data = new ProfileData();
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
                xml += "<drawcall><index>" + i + "</index><call>Draw</call><parameters>3, 0</parameters><hash><VS>0x1</VS></hash></drawcall>";
            }
            xml += "</drawcalllist>";
            for (int i = 1; i <= rows; i++)
            {
                xml += "<DrawCall><ID>" + i + "</ID><GPUTime>" + (i * 0.125) + "</GPUTime><GPUBusy>50</GPUBusy></DrawCall>";
            }
            return xml + "</XML>";
        }

        private void Compile()
        {
            Field<ToolStripButton>(analyzer, "tsBtnCompile").PerformClick();
            ProfilerTests.WaitFor(() => Field<ToolStrip>(analyzer, "toolStripSAnalyzer").Enabled && !Field<bool>(analyzer, "bCompiling"));
        }

        private string Text(string editor)
        {
            return Field<MyScintilla>(analyzer, editor).Text;
        }

        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }
    }

    /// <summary>
    /// The profiler's jobs, from the program's start against the stand-in server.
    /// </summary>
    public class ProfilerTests
    {
        internal static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}
