/*
 * Gives a DockPanel one of two layouts. CustomVS2005 keeps the theme's own strips and captions.
 * Locked swaps in factories whose pane strips, auto-hide strips and captions measure zero height
 * and never report a hit, and it turns off end-user docking. SetSchema records the choice in
 * Schema and resets the three factories on every call, so switching back from Locked restores the
 * theme's parts.
 */
using WeifenLuo.WinFormsUI.Docking;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Client
{
	internal class FDLockedDockPaneStrip : DockPaneStripBase
	{
		public FDLockedDockPaneStrip( DockPane pane )
			: base( pane )
		{

		}

		/// <summary>
		/// Zero height collapses the tab strip, and HitTest returning -1 means no tab is under the
		/// mouse.
		/// </summary>
		protected override int MeasureHeight()
		{
			return 0;
		}

		public override GraphicsPath GetOutline( int index )
		{
			return null;
		}

		protected override int HitTest( Point mousePoint )
		{
			return -1;
		}

		protected override void EnsureTabVisible( IDockContent content )
		{
		}

		protected override Rectangle GetTabBounds( Tab tab )
		{
			return Rectangle.Empty;
		}
	}

	internal class FDLockedAutoHideStrip : AutoHideStripBase
	{
		protected internal FDLockedAutoHideStrip( DockPanel panel )
			: base( panel )
		{
		}

		protected override int MeasureHeight()
		{
			return 0;
		}

		/// <summary>
		/// Reports no tab under the mouse at any point.
		/// </summary>
		protected override IDockContent HitTest( Point ptMouse )
		{
			return null;
		}

		protected override Rectangle GetTabBounds( Tab tab )
		{
			return Rectangle.Empty;
		}
	}

	public class FDDockPanelExtender
	{
		public enum FDSchemaType
		{
			CustomVS2005,
			Locked
		};

        /// <summary>
        /// Static property to determine what schema is being used
        /// </summary>
        public static FDSchemaType Schema { get; private set; }

		private class FDLockedDockPaneStripFactory : DockPanelExtender.IDockPaneStripFactory
		{
			public DockPaneStripBase CreateDockPaneStrip( DockPane pane )
			{
				return new FDLockedDockPaneStrip( pane );
			}
		}
		private class FDLockedAutoHideStripFactory : DockPanelExtender.IAutoHideStripFactory
		{
			public AutoHideStripBase CreateAutoHideStrip( DockPanel panel )
			{
				return new FDLockedAutoHideStrip( panel );
			}
		}
		private class FDLockedDockPaneCaptionFactory : DockPanelExtender.IDockPaneCaptionFactory
		{
			public DockPaneCaptionBase CreateDockPaneCaption( DockPane pane )
			{
				return new FDLockedDockPaneCaption( pane );
			}
		}


        /// <summary>
        /// Sets the prospective schema for the workspace.
        /// </summary>
		public static void SetSchema( WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel, FDSchemaType schema )
		{
            // Static, so it reflects the last call across all dock panels.
            Schema = schema;

			// The theme's own strips and captions come back from a new theme's factories (DockPanel.Theme
			// ignores a theme of the type it has); Locked replaces them below.
			DockPanelExtender own = new StubLibraries.DockingTheme.StandInTheme().Extender;
			dockPanel.Theme.Extender.DockPaneCaptionFactory = own.DockPaneCaptionFactory;
			dockPanel.Theme.Extender.AutoHideStripFactory = own.AutoHideStripFactory;
			dockPanel.Theme.Extender.DockPaneStripFactory = own.DockPaneStripFactory;

			if ( schema == FDSchemaType.CustomVS2005 )
			{
				// DockPanelSuite 3.x keeps end-user docking off under Mono and throws if it is set.
				dockPanel.AllowEndUserDocking = !Win32Helper.IsRunningOnMono;
			}
			else if ( schema == FDSchemaType.Locked )
			{
				// Locked overrides the theme factories installed just above.
				dockPanel.Theme.Extender.DockPaneCaptionFactory = new FDLockedDockPaneCaptionFactory();
				dockPanel.Theme.Extender.AutoHideStripFactory = new FDLockedAutoHideStripFactory();
				dockPanel.Theme.Extender.DockPaneStripFactory = new FDLockedDockPaneStripFactory();

				dockPanel.AllowEndUserDocking = false;		
			}
		}
	}

	/// <summary>
	/// Zero-height caption used by the Locked layout, so pane captions take no space.
	/// </summary>
	internal class FDLockedDockPaneCaption : DockPaneCaptionBase
	{
		protected internal FDLockedDockPaneCaption( DockPane pane )
			: base( pane )
		{
		}

		protected override int MeasureHeight()
		{
			return 0;
		}
	}
}
