using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace App  
{
	/// <summary>
	/// A control based on Windows GDI. It extends the UserControl Class.
	/// This control creates a graph area in which the user can draw graphs.
	/// </summary>
	public partial class GraphControl : System.Windows.Forms.UserControl
	{		
		/// <summary>
		/// Delegate of the graph draw event.
		/// </summary>
		public delegate void GraphPaintHandler(object sender, GraphPaintEventArgs e);
		/// <summary>
		/// Event delegate for the ondraw event
		/// </summary>
		GraphPaintHandler graphPaint;
		/// <summary>
		/// Event args for graph event
		/// </summary>
		public class GraphPaintEventArgs: EventArgs
		{
			/// <summary>
			/// the generated Graphics for the Graph.
			/// </summary>
			public System.Drawing.Graphics Graphics;
			/// <summary>
			/// Create a new DrawEventArgs class
			/// </summary>
			public GraphPaintEventArgs()
			{
			}
		}
		// Required designer variable.
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Adds a handler to the graph ondraw event.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddGraphPaint(GraphPaintHandler handler)
		{
			graphPaint += handler;
		}
		/// <summary>
		/// Removes a handler from the graph ondraw event.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveGraphPaint(GraphPaintHandler handler)
		{
			graphPaint -= handler;
		}
		/// <summary>
		/// Enumeration for drawing modes.
		/// </summary>
		public enum RenderMode : byte
		{
			/// <summary>
			/// Draw only when needed.
			/// </summary>
			Mode1 = 1,
			/// <summary>
			/// Draw Always.
			/// </summary>
			Mode2 = 2
		};
		
		/// <summary>
		/// Struct for nesscassary vertical(y-axis) data 
		/// </summary>
		public struct MarginSettings
		{
			/// <summary>
			/// horizontal(y) position of the graph
			/// </summary>
			public int Value;
		};
		/// <summary>
		/// Struct for nesscassary vertical(x-axis) data 
		/// </summary>
		public struct YScale
		{
			/// <summary>
			/// vertical(x) position of the graph
			/// </summary>
			public float Value;
		};		
		/// <summary>
		/// current data which will draw vertical axes of the graph
		/// </summary>
		YScale yScale;
		/// <summary>
		/// linear distance between two points
		/// </summary>
		private float xScale = 0;

		
		/// <summary>
		/// Padding is in pixels; nothing in this control reads it, so placing the plot area is left
		/// to the code that sets Origin.
		/// </summary>
		public float PaddingLeft = 20f;
		
		public float PaddingTop = 40f;
		
		public float PaddingRight = 30f;
		
		public float PaddingBottom = 30f;
	
		/// <summary>
		/// current data which will draw horizontal axes of the graph
		/// </summary>
		MarginSettings margins;		
		/// <summary>
		/// graph origin
		/// </summary>
		public PointF Origin;
		/// <summary>
		/// Uses this property to get or set the distance between vertical grids. (default. 120(seconds))
		/// </summary>
		public int ScaledWidth
		{
			get
			{
				return scaledWidth;
			}
			set
			{
				if(value>0)
				{
					zoom = value;
					// One unit of zoom equals 120 seconds per grid, so a value of 3 gives 360.
					// Redraw runs only on this branch.
					scaledWidth = 120*zoom;//seconds per grid
					Redraw();//refresh the graph area
				}
				else
				{
					// Values of zero or less fall back to zoom 1 without redrawing, so the screen
					// can stay stale until the next paint.
					zoom = 1;
					scaledWidth = 120;//default seconds per grid is 2 minutes
				}
			}
		}
		/// <summary>
		/// Uses this property to get the zoom factor of the graph
		/// </summary>
		public int Zoom
		{
			get
			{
				return zoom;
			}
		}
		/// <summary>
		/// variable for zoom factor.
		/// </summary>
		int zoom;
		/// <summary>
		/// variable for distance between two vertical grids.
		/// </summary>
		int scaledWidth;
		
		public GraphControl()
		{			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			//initialize members
			margins.Value = 90;
			zoom = 1;
			scaledWidth = 120;//default seconds per grid
		}
		
		protected override void Dispose(bool disposing)
		//release used resources
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// Graph
			// 
			this.Name = "Graph";
			this.Load += new System.EventHandler(this.GraphControl_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.GraphControl_Paint);
			this.Resize += new System.EventHandler(this.GraphControl_Resize);

		}
		#endregion
		
		private void GraphControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		//refresh the graph area
		{
			Draw(e.Graphics, RenderMode.Mode1);
		}
		
		private void GraphControl_Resize(object sender, System.EventArgs e)
		{
			// Resize paints immediately through a temporary Graphics, which is disposed right
			// after, rather than waiting for a Paint message.
			Graphics graphics = CreateGraphics();
			Draw(graphics, RenderMode.Mode1);
			graphics.Dispose();
		}
		
		/// <summary>
		/// Sets the scales from the control's size, ScaledWidth and the margins, draws the grid and
		/// raises the graph paint event. The x axis spans ScaledWidth units (120 a day), the y axis
		/// runs from -20 to 100.
		/// </summary>
		public void Draw(Graphics graphics, RenderMode mode)
		{
			if (Width <= 2 * margins.Value || Height <= margins.Value)
				return;
			xScale = (Width - 2 * margins.Value) / (float)scaledWidth;
			yScale.Value = (Height - margins.Value) / 120f;
			Origin.X = margins.Value;
			Origin.Y = margins.Value / 2f + 100f * yScale.Value;
			graphics.Clear(Color.White);
			Pen pen = new Pen(Color.LightGray);
			Brush brush = Brushes.Gray;
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Far;
			format.LineAlignment = StringAlignment.Center;
			for (int y = -20; y <= 100; y += 10)
			{
				DrawLine(ref graphics, ref pen, 0, y, scaledWidth, y);
				DrawText(ref graphics, y.ToString(), Font, ref brush, 0, y, ref format);
			}
			// One vertical line every two hours, 10 units.
			for (int x = 0; x <= scaledWidth; x += 10)
				DrawLine(ref graphics, ref pen, x, -20, x, 100);
			pen.Dispose();
			GraphPaintHandler handler = graphPaint;
			if (handler != null)
			{
				GraphPaintEventArgs args = new GraphPaintEventArgs();
				args.Graphics = graphics;
				handler(this, args);
			}
		}

		public void Redraw()
		{
			Graphics graphics = CreateGraphics();
			Draw(graphics, RenderMode.Mode1);
			graphics.Dispose();
		}
		
		private void GraphControl_Load(object sender, System.EventArgs e)
		//graph area's loaded event
		{			
		}
		
		public void DrawPolyline(ref Graphics graphics, ref Pen pen, ref PointF[] points)
		//draw a graph with the given parameters
		{
			PointF[] scaled = new PointF[points.Length];
			for (int index = 0; index < points.Length; index++)
			{
				// Data x grows to the right and data y grows upward, so y is subtracted from
				// Origin.Y because screen y grows downward. For example, with Origin (50,300),
				// scales 2 and 3, and point (10,4): (70,288).
				scaled[index].X = Origin.X + xScale * points[index].X;
				scaled[index].Y = Origin.Y - yScale.Value * points[index].Y;
			}
			// Graphics.DrawLines throws when given fewer than two points.
			graphics.DrawLines(pen, scaled);
		}

		public void DrawSegment(ref Graphics graphics, ref Pen pen, ref PointF start, ref PointF end)
		//draw a line with the given parameters
		{
			PointF from;
			from = default(PointF);
			PointF to;
			to = default(PointF);
			from.X = Origin.X + xScale * start.X;
			from.Y = Origin.Y - yScale.Value * start.Y;
			to.X = Origin.X + xScale * end.X;
			to.Y = Origin.Y - yScale.Value * end.Y;
			graphics.DrawLine(pen, from, to);
		}

		public void DrawLine(ref Graphics graphics, ref Pen pen, float x1, float y1, float x2, float y2)
		//draw a line with the given parameters
		{
			x1 = Origin.X + xScale * x1;
			y1 = Origin.Y - yScale.Value * y1;
			x2 = Origin.X + xScale * x2;
			y2 = Origin.Y - yScale.Value * y2;
			graphics.DrawLine(pen, x1, y1, x2, y2);
		}

		public void DrawEllipse(ref Graphics graphics, ref Pen pen, float x, float y, float width, float height)
		//draw an ellipse with the given parameters
		{
			x = Origin.X + xScale * x;
			y = Origin.Y - yScale.Value * y;
			// Only the corner is scaled; width and height are taken as pixels, and the corner is
			// the top-left of the bounding box, not its centre.
			graphics.DrawEllipse(pen, x, y, width, height);
		}

		public void DrawText(ref Graphics graphics, string text, Font font, ref Brush brush, float x, float y, ref StringFormat format)
		//draw a string with the given parameters
		{
			x = Origin.X + xScale * x;
			y = Origin.Y - yScale.Value * y;
			graphics.DrawString(text, font, brush, x, y, format);
		}

		public float MeasureTextWidth(ref Graphics graphics, string text, Font font)
		//get string length
		{
			// Converts pixel width into data units. While xScale is 0 this division by zero gives
			// infinity or NaN instead of throwing.
			return graphics.MeasureString(text, font).Width / xScale;
		}
		
	}
}
