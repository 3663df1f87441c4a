/*
 * Prints the curve of the CAM object being edited as four pages, one graph per page: slave
 * position, velocity, acceleration and jerk over the master axis. The print framework calls
 * PrintPage once per page. The first call builds four plot instances and fills them from the CAM
 * object, and every call then prints the plot chosen by the call counter. The plots and the
 * counter stay in fields between calls, so one instance serves a single four-page print run.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using _3S.ElreVia.CAMObject;
using _3S.ElreVia.Core.Printing;
using _3S.ElreVia._PlotLib;

namespace PELTELOR.ElreVia.CAMEditor
{
	/// <summary>
	/// Class to manage printing of CamEditor
	/// </summary>
	internal class CAMPrintPainter : IPrintPainterEx
	{
		#region members
		/// <summary>
		/// Editor whose current CAM object supplies the scales and data; it is read only on the
		/// first call to PrintPage.
		/// </summary>
		CAMEditor _ce;

		/// <summary>
		/// One plot per printed page; each is created and filled on the first call and reused for
		/// the remaining pages.
		/// </summary>
		PlotLib _plPosition;
		PlotLib _plVelocity;
		PlotLib _plAcceleration;
		PlotLib _plJerk;

		/// <summary>
		/// Number of pages printed so far; 0 triggers building the plots, and 0 to 3 selects which
		/// plot this call prints.
		/// </summary>
		int _iCall;
		#endregion

		#region Constructor
		public CAMPrintPainter(CAMEditor ce)
		{
			_ce = ce;
			_iCall = 0;
		}

		#endregion

		#region Implementation of IPrintPainter
		/// <summary>
		/// Prints one page and reports the full page height as consumed. Returns true while pages
		/// remain (calls 0 to 2). Returns false after the fourth call prints the jerk graph, or
		/// when the first call finds no CAM object.
		/// </summary>
		public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
		{
			Graphics g = ctx.Graphics;

			Rectangle rectPage;

			nConsumedHeight = 0;

			// Only the first page builds the plots; later calls reuse the fields.
			if(_iCall == 0)
			{
				
				//That's the height for the one graph    
				rectPage = ctx.ThisPageRect;
				// Splits the page height into four bands; for example a 1000-pixel page gives
				// 1000/4 - 10 = 240, and each plot then gets height 230.
				int iGraphHeight = rectPage.Size.Height / 4 - 10;
				// Get global parameters from edited CAM object
				ICAMObject2 obj = (ICAMObject2) _ce.GetCAMObject(false);
				// Ends printing before any plot exists; nConsumedHeight stays 0.
				if(obj == null) return false;

				_plPosition = new PlotLib();
				_plVelocity = new PlotLib();
				_plAcceleration = new PlotLib();
				_plJerk = new PlotLib();

				CAMGraphWindow.CreateStandardCAMPlotLibInstance(_plPosition);
				CAMGraphWindow.CreateStandardCAMPlotLibInstance(_plVelocity);
				CAMGraphWindow.CreateStandardCAMPlotLibInstance(_plAcceleration);
				CAMGraphWindow.CreateStandardCAMPlotLibInstance(_plJerk);

				_plPosition.Visible = true;
				_plVelocity.Visible = true;
				_plAcceleration.Visible = true;
				_plJerk.Visible = true;
		
				// Updates stay suspended while scales, views and data are set; the matching
				// EndUpdate calls come after the setup block and run on every page.
				_plPosition.BeginUpdate();
				_plVelocity.BeginUpdate();
				_plAcceleration.BeginUpdate();
				_plJerk.BeginUpdate();

				// Prepare common master scale for all graphs
				CAMGraphWindow.SetMasterScale( _plPosition, obj.Dimension );
				double dMin, dMax;
				// The Min/Max against 0 keeps zero inside every slave scale; for example a slave
				// range of 10..50 is rounded from 0..50, and -20..-5 from -20..0.
				CAMGraphWindow.Round( Math.Min( 0, obj.Dimension.dSlaveStart ),
					Math.Max( 0, obj.Dimension.dSlaveEnd ), out dMin, out dMax );
				CAMGraphWindow.SetSlaveScale( _plPosition, Strings.Graph_SlavePos, dMin, dMax );

				CAMGraphWindow.SetMasterScale( _plVelocity, obj.Dimension );
				CAMGraphWindow.Round( Math.Min(0, obj.MinVelocity),
					Math.Max(0, obj.MaxVelocity), out dMin, out dMax );
				CAMGraphWindow.SetSlaveScale( _plVelocity, Strings.Graph_SlaveVel, dMin, dMax );
				
				CAMGraphWindow.SetMasterScale( _plAcceleration, obj.Dimension );
				CAMGraphWindow.Round( Math.Min(0, obj.MinAcceleration),
					Math.Max(0, obj.MaxAcceleration), out dMin, out dMax );
				CAMGraphWindow.SetSlaveScale( _plAcceleration, Strings.Graph_SlaveAcc, dMin, dMax );
				
				CAMGraphWindow.SetMasterScale( _plJerk, obj.Dimension );
				CAMGraphWindow.Round( Math.Min(0, obj.MinJerk),
					Math.Max(0, obj.MaxJerk), out dMin, out dMax );
				CAMGraphWindow.SetSlaveScale( _plJerk, Strings.Graph_SlaveJerk, dMin, dMax );
				
				// Prepare view
				_plPosition.Location = ctx.ThisPageRect.Location;
				// When the value range does not cross zero (min * max >= 0), the Y of the point
				// passed to ResizeView is 50 smaller. With iGraphHeight 240 that is 185 instead of
				// 235. The same rule is repeated for velocity, acceleration and jerk.
				_plPosition.Size = new Size(ctx.ThisPageRect.Size.Width, iGraphHeight-10);
				
				//resize the height of view
				if( obj.Dimension.dSlaveStart * obj.Dimension.dSlaveEnd >= 0 )
					_plPosition.ResizeView(
						new System.Drawing.Point( _plPosition.Width - 80, iGraphHeight - 50 - 5 ),
						_plPosition.Width, iGraphHeight - 5, true );
				else
					_plPosition.ResizeView(
						new System.Drawing.Point( _plPosition.Width - 80, iGraphHeight - 5 ),
						_plPosition.Width, iGraphHeight - 5, true );

				// Shifts the view 40 pixels right of the plot's own location; all four plots sit
				// at the page origin because each is printed on its own page.
				_plPosition.MoveView(
					new System.Drawing.Point( _plPosition.Location.X + 40, _plPosition.Location.Y ),
					_plPosition.Location.X, _plPosition.Location.Y );

				// Prepare view
				_plVelocity.Location = new System.Drawing.Point(
					ctx.ThisPageRect.Location.X,
					ctx.ThisPageRect.Location.Y );
				_plVelocity.Size = new Size(ctx.ThisPageRect.Size.Width, iGraphHeight-10);
				

				//resize the height of view
				if( obj.MaxVelocity * obj.MinVelocity >= 0 )
					_plVelocity.ResizeView(
						new System.Drawing.Point( _plVelocity.Width - 80, iGraphHeight-50-5 ),
						_plVelocity.Width, iGraphHeight - 5, true );
				else
					_plVelocity.ResizeView(
						new System.Drawing.Point( _plVelocity.Width - 80, iGraphHeight-5 ),
						_plVelocity.Width, iGraphHeight - 5, true );

				_plVelocity.MoveView(
					new System.Drawing.Point( _plVelocity.Location.X + 40, _plVelocity.Location.Y ),
					_plVelocity.Location.X, _plVelocity.Location.Y );

				// Prepare view
				_plAcceleration.Location = new System.Drawing.Point(
					ctx.ThisPageRect.Location.X,
					ctx.ThisPageRect.Location.Y );
				_plAcceleration.Size = new Size(ctx.ThisPageRect.Size.Width, iGraphHeight-10);

				//resize the height of view
				if( obj.MaxAcceleration * obj.MinAcceleration >= 0 )
					_plAcceleration.ResizeView(
						new System.Drawing.Point( _plAcceleration.Width - 80, iGraphHeight-50-5 ),
						_plAcceleration.Width, iGraphHeight - 5, true );
				else
					_plAcceleration.ResizeView(
						new System.Drawing.Point( _plAcceleration.Width - 80, iGraphHeight-5 ),
						_plAcceleration.Width, iGraphHeight - 5, true );
				
				_plAcceleration.MoveView(
					new System.Drawing.Point( _plAcceleration.Location.X + 40, _plAcceleration.Location.Y ),
					_plAcceleration.Location.X, _plAcceleration.Location.Y );

				// Prepare view
				_plJerk.Location = new System.Drawing.Point(
					ctx.ThisPageRect.Location.X,
					ctx.ThisPageRect.Location.Y );
				_plJerk.Size = new Size(ctx.ThisPageRect.Size.Width , iGraphHeight-10);

				//resize the height of view
				if( obj.MaxJerk * obj.MinJerk >= 0 )
					_plJerk.ResizeView(
						new System.Drawing.Point( _plJerk.Width - 80, iGraphHeight-50-5 ),
						_plJerk.Width, iGraphHeight - 5, true );
				else
					_plJerk.ResizeView(
						new System.Drawing.Point( _plJerk.Width - 80, iGraphHeight-5 ),
						_plJerk.Width, iGraphHeight - 5, true );

				// Unlike the other three plots, the jerk view is also moved 20 pixels down.
				_plJerk.MoveView(
					new System.Drawing.Point( _plJerk.Location.X + 40, _plJerk.Location.Y + 20),
					_plJerk.Location.X, _plJerk.Location.Y );

				// Create the graphs
				_plPosition.ClearGraphList();
				GraphTypeConfigClass cfgPos = new GraphTypeConfigClass();
				cfgPos.pPen = new Pen( Color.Black, 1 );
				// After ClearGraphList this becomes graph 0 of each plot, which later receives the
				// 200 sampled curve values.
				_plPosition.AddGraph( _plPosition.GetAxis(0), cfgPos );

				_plVelocity.ClearGraphList();
				GraphTypeConfigClass cfgVel = new GraphTypeConfigClass();
				cfgVel.pPen = new Pen( Color.Blue, 1 );
				_plVelocity.AddGraph( _plVelocity.GetAxis(0), cfgVel );

				_plAcceleration.ClearGraphList();
				GraphTypeConfigClass cfgAcc = new GraphTypeConfigClass();
				cfgAcc.pPen = new Pen( Color.Green, 1 );
				_plAcceleration.AddGraph( _plAcceleration.GetAxis(0), cfgAcc );

				_plJerk.ClearGraphList();
				GraphTypeConfigClass cfgJerk = new GraphTypeConfigClass();
				cfgJerk.pPen = new Pen( Color.Orange, 1 );
				_plJerk.AddGraph( _plJerk.GetAxis(0), cfgJerk );

				// Master value series for tappets graph
				object[][] afValues, afSlaveValues;
				afValues = new object[1][];
				afSlaveValues = new object[1][];

				// Count numdber of tappets
				int nTappets = 0;
				// This first pass only counts tappets over all tracks, so the arrays can be sized
				// before the second pass fills them.
				for(int nTappetTrack=0; nTappetTrack<obj.NumberOfTappetTracks; nTappetTrack++)
					nTappets += obj.GetTappetTrack(nTappetTrack).NumberOfTappets;

				// Create arrays for data
				afValues[0] = new object[nTappets];
				afSlaveValues[0] = new object[nTappets];
			
				// Read tappets from objects
				int nTappetPointIndex = 0;
				for(int nTappetTrack=0; nTappetTrack<obj.NumberOfTappetTracks; nTappetTrack++)
				{
					ICAMTappetTrack track = obj.GetTappetTrack(nTappetTrack);
					for(int nTappet=0; nTappet<track.NumberOfTappets; nTappet++)
					{
						ICAMTappet t = track.GetTappet(nTappet);
						afValues[0][nTappetPointIndex] = t.X;
						// Each tappet is placed at its master position X and at the slave value
						// the curve gives there.
						afSlaveValues[0][nTappetPointIndex] = obj.CalcSlaveValue(t.X);
						nTappetPointIndex++;
					}
				}

				// Graph index 1 of the position plot is the tappet series only when tappets exist,
				// which moves the CAM point series to index 2.
				if(nTappets > 0)
				{
					//Add tappets graphic
					GraphTypeConfigClass cfgTappets = new GraphTypeConfigClass();
					cfgTappets.pPen = new Pen( Color.Gray, 1 );
					cfgTappets.nType = 6;
					_plPosition.AddGraph( _plPosition.GetAxis(0), cfgTappets );
				}

				// Master value series for slave graph
				object[][] afMasterValues, afSlave;
				object[][] afVelocity, afAcceleration, afJerk;
				afMasterValues = new object[1][];
				afSlave = new object[1][];
				afVelocity = new object[1][];
				afAcceleration = new object[1][];
				afJerk = new object[1][];
				afMasterValues[0] = new object[obj.NumberOfPoints];
				afSlave[0] = new object[obj.NumberOfPoints];
				afVelocity[0] = new object[obj.NumberOfPoints];
				afAcceleration[0] = new object[obj.NumberOfPoints];
				afJerk[0] = new object[obj.NumberOfPoints];
			
				for(int nPoint=0; nPoint<obj.NumberOfPoints; nPoint++)
				{
					ICAMPoint point = obj.GetPoint( nPoint );
					afMasterValues[0][nPoint] = point.X;
					afSlave[0][nPoint] = point.Y;
					afVelocity[0][nPoint] = point.V;
					afAcceleration[0][nPoint] = point.A;
					afJerk[0][nPoint] = point.J;
				}

				// Master value series for graphs
				object[][] afGraphValues, afGraphSlave, afGraphVelocity, afGraphAcceleration, afGraphJerk;
				afGraphValues = new object[1][];
				afGraphSlave = new object[1][];
				afGraphVelocity = new object[1][];
				afGraphAcceleration = new object[1][];
				afGraphJerk = new object[1][];

				// Fixed sample count for the smooth curves, independent of the number of CAM
				// points.
				int nGraphPoints = 200;

				// Create arrays for data
				afGraphValues[0] = new object[nGraphPoints];
				afGraphSlave[0] = new object[nGraphPoints];
				afGraphVelocity[0] = new object[nGraphPoints];
				afGraphAcceleration[0] = new object[nGraphPoints];
				afGraphJerk[0] = new object[nGraphPoints];

				// Sample the curve over the master range
				double dx = ( obj.Dimension.dMasterEnd - obj.Dimension.dMasterStart ) / nGraphPoints;
				// The step is the master range divided by 200, and x starts at the master start,
				// so the last sample is end - dx. For example 0..360 gives dx 1.8 and a last x of
				// 358.2; the master end itself is not sampled.
				double x = obj.Dimension.dMasterStart;
				for(int nPoint=0; nPoint<nGraphPoints; nPoint++)
				{
					afGraphValues[0][nPoint] = x;
					afGraphSlave[0][nPoint] = obj.CalcSlaveValue( x );
					afGraphVelocity[0][nPoint] = obj.CalcVelValue( x );
					afGraphAcceleration[0][nPoint] = obj.CalcAccValue( x );
					afGraphJerk[0][nPoint] = obj.CalcJerkValue( x );
					x += dx;
				}

				// Add cam graphic
				GraphTypeConfigClass cfgSlave = new GraphTypeConfigClass();
				cfgSlave.pPen = new Pen( Color.Black, 1 );
				cfgSlave.nType = 6;
				_plPosition.AddGraph( _plPosition.GetAxis(0), cfgSlave );

				GraphTypeConfigClass cfgSlaveVelocity = new GraphTypeConfigClass();
				cfgSlaveVelocity.pPen = new Pen( Color.Blue, 1 );
				cfgSlaveVelocity.nType = 6;
				_plVelocity.AddGraph( _plVelocity.GetAxis(0), cfgSlaveVelocity );

				GraphTypeConfigClass cfgSlaveAcceleration = new GraphTypeConfigClass();
				cfgSlaveAcceleration.pPen = new Pen( Color.Green, 1 );
				cfgSlaveAcceleration.nType = 6;
				_plAcceleration.AddGraph( _plAcceleration.GetAxis(0), cfgSlaveAcceleration );

				GraphTypeConfigClass cfgSlaveJerk = new GraphTypeConfigClass();
				cfgSlaveJerk.pPen = new Pen( Color.Orange, 1 );
				cfgSlaveJerk.nType = 6;
				_plJerk.AddGraph( _plJerk.GetAxis(0), cfgSlaveJerk );

				// Index 0 of each plot is the graph added first, so it receives the sampled curve.
				_plPosition.FillData( 0, afGraphValues, afGraphSlave );
				_plVelocity.FillData( 0, afGraphValues, afGraphVelocity );
				_plAcceleration.FillData( 0, afGraphValues, afGraphAcceleration );
				_plJerk.FillData( 0, afGraphValues, afGraphJerk );

				// Indexes follow the order of the AddGraph calls above. With tappets: 0 sampled, 1
				// tappets, 2 points. Without tappets: 0 sampled, 1 points.
				if(nTappets > 0)
				{
					_plPosition.FillData( 1, afValues, afSlaveValues );
					_plPosition.FillData( 2, afMasterValues, afSlave );
				}
				else
				{
					_plPosition.FillData( 1, afMasterValues, afSlave );
				}
				_plVelocity.FillData( 1, afMasterValues, afVelocity);
				_plAcceleration.FillData( 1, afMasterValues, afAcceleration);
				_plJerk.FillData( 1, afMasterValues, afJerk);
			}//if(_iCall == 0)
			rectPage = ctx.ThisPageRect;
			// Each call reports the whole page as used, so each graph fills its own page.
			nConsumedHeight = rectPage.Size.Height;




			// Force redrawing
			_plPosition.EndUpdate();
			// Runs on every page, not only the first, before the selected plot is printed.
			_plVelocity.EndUpdate();
			_plAcceleration.EndUpdate();
			_plJerk.EndUpdate();
			
			_plPosition.Invalidate();
			_plVelocity.Invalidate();
			_plAcceleration.Invalidate();
			_plJerk.Invalidate();
			
			// Paint the bitmap
			Rectangle rect = ctx.ThisPageRect;
			
			PaintEventArgs p = new PaintEventArgs(g, rect);
			
			// The clip is narrowed to the page rectangle for the plot's Print call, and the
			// previous clip is restored afterwards so later drawing on g is not limited.
			Region oldRegion = g.Clip;
			g.Clip = new Region(rect);

			// The counter picks this page's plot: 0 position, 1 velocity, 2 acceleration, 3 jerk.
			// Each plot's background is set to white before printing.
			switch(_iCall)
			{
				case 0:
					_plPosition.BackColorOnSelection = Color.White;
					_plPosition.BackColor = Color.White;
					_plPosition.Print( p );

					break;

				case 1:
					_plVelocity.BackColorOnSelection = Color.White;
					_plVelocity.BackColor = Color.White;
					_plVelocity.Print( p );
					break;
				case 2:
					_plAcceleration.BackColorOnSelection = Color.White;
					_plAcceleration.BackColor = Color.White;
					_plAcceleration.Print( p );
					break;

				case 3:
					_plJerk.BackColorOnSelection = Color.White;
					_plJerk.BackColor = Color.White;
					_plJerk.Print( p );
					break;
			}

			g.Clip = oldRegion;

			// The post-increment compares the old value, so calls 0, 1 and 2 return true to
			// request another page and call 3 returns false.
			return _iCall++ != 3;
		}
		#endregion

	}
}
