/*
 * Models one rectangular onboard item (servo, receiver, accumulator or engine) placed by pos along
 * the length, elevation above the reference line and shift sideways from the middle. It draws its
 * outline in a side view and a horizontal top view on main.DrawArea. Before each redraw it paints
 * the corners cached from the last draw in white, then computes new corners from zoom and offsets.
 * Mouse handling goes initMouseVal* at press, then selects* while moving, which either
 * hover-highlights via testPosition* or drags pos, elevation or shift relative to initval.
 * save/read keep a fixed line order, saveDXF_* export the outline in model units, and create fills
 * volume and location for the 3D getters.
 */
using System;
using System.Drawing;
using System.IO;
using Tao.OpenGl;
using Tao.Platform.Windows;
using RcCADcs.Modules;

namespace RcCADcs
{
    public class ElectroBox
	{
		public enum ElectroSelect
		{
			whole = 0, @out =1,
		}
		/// <summary>
		/// ColorGet and the DXF name switches have cases for servo, receiver and accumulator only.
		/// Engine keeps a fresh RGB() and an empty name prefix.
		/// </summary>
		public enum boxType
		{
			servo=0, receiver=1, accumulator=2,Engine=3,
		}
		/// <summary>
		/// turned swaps the roles of width and height in the side view, the top view and create().
		/// </summary>
		public enum orientationType
		{
			regular=0, turned=1,
		}

        /// <summary>
        /// Value of pos, elevation or shift captured at mouse press; selects* add the scaled mouse
        /// offset to it, so a drag is relative to where it started.
        /// </summary>
        public double initval;

        /// <summary>
        /// Dimensions are in the current unit system, millimetres by default, and are changed in
        /// place by switchToInches, switchToMillimeters and rescale.
        /// </summary>
        public double length;
		public double width;
        public double height;
        public double weight;

        public orientationType orientation; //0: top/bottom, 1 :side

        /// <summary>
        /// pos is the start along the length axis (x in both views) and elevation the bottom edge
        /// in the side view.
        /// </summary>
        public double pos;
        public double elevation;
        public double shift; //how much from the middle

        /// <summary>
        /// Filled only by create(); VolumeGet, LocationGet and VRMLLocationGet return stale values
        /// until it has run.
        /// </summary>
        Vector volume;  //real
		Vector location;//real
		RGB col;        //real
        //================================================
        public static Prefs prefs;
		/// <summary>
		/// Static, so the Main setter changes the drawing target for every ElectroBox at once.
		/// </summary>
		public static RC_CAD main;
        public RC_CAD Main
        {
            get { return main; }
            set { main = value; }
        }
		public static Prefs Preferences
		{
			get {return prefs;}
			set {prefs = value;}
		}
        //================================================
		Pixel[] htop_point = new Pixel[5];//number 0 not used; 1 on left corner +2 continuing in counterclockwise direction
		Pixel[] front_point = new Pixel[5];//number 0 not used; 1 on left corner +2 continuing in counterclockwise direction
		/// <summary>
		/// Screen-space corners from the last drawSide call. They serve as the erase outline on the
		/// next draw and as the hit-test area for testPositionSide, so picking only matches what is
		/// on screen after a draw.
		/// </summary>
		Pixel[] Side_point = new Pixel[5];//number 0 not used; 1 on left corner +2 continuing in counterclockwise direction
        public ElectroSelect paint;
        public bool selected;

        public boxType box;
        public object spec;

        /// <summary>
        /// Defaults are millimetre values and are converted when prefs.units is inches, so the
        /// static prefs must be assigned before the first instance is built.
        /// </summary>
        public ElectroBox()
        {
            width = 15;
            height = 25;
            length = 30;

            pos = 200;
            elevation = 50;
            shift = 5; //how much from the middle

            paint = ElectroSelect.@out;
            box = boxType.servo;
            orientation = orientationType.regular;

            if (prefs.units == Prefs.unitType.inches) 
                switchToInches();
        }
        //--------------------------------------
        void init()
        {
            width = 15;
            height = 25;
            length = 30;

            pos = 200;
            elevation = 50;
            shift = 5; //how much from the middle

            paint = ElectroSelect.@out;
            box = boxType.servo;
            orientation = orientationType.regular;

            if (prefs.units == Prefs.unitType.inches)
                switchToInches();
        }

		#region get/set procedures
			internal Vector VolumeGet	{get {return volume;}}
			internal Vector LocationGet	{get {return location;}}
			/// <summary>
			/// Centre of the box, location plus half of volume. Defaults after create(): location
			/// (200, -2.5, 50), volume (30, 15, 25), giving (215, 5, 62.5).
			/// </summary>
			internal Vector VRMLLocationGet	{get {return new Vector() { x = location.x + volume.x / 2.0, y = location.y + volume.y / 2.0, z = location.z + volume.z / 2.0 };}}
            /// <summary>
            /// Servo is blue, receiver green, accumulator red; each call builds a new RGB.
            /// </summary>
            internal RGB ColorGet
            {
                get
                {
                    RGB c = new RGB();
                    switch (box)
                    {
                        case boxType.servo:
                            c.r = 0;
                            c.g = 0;
                            c.b = 255;
                            break;
                        case boxType.receiver:
                            c.r = 0;
                            c.g = 255;
                            c.b = 0;
                            break;
                        case boxType.accumulator:
                            c.r = 255;
                            c.g = 0;
                            c.b = 0;
                            break;
                      
                    }
                    return c;
                }
            }
        #endregion
		
        //-----------------------------------
		public double actualLength()
		{
			return length;
		}
        //-----------------------------------
		public double actualWidth()
		{
			return width;
		}
        //-----------------------------------
		public double actualHeight()
		{
			return height;
		}
        //-----------------------------------
        public void save(StreamWriter sw)
        {
            sw.WriteLine("ElectroBox");
            sw.WriteLine(length);
            sw.WriteLine(width);
            sw.WriteLine(height);
            sw.WriteLine(weight);

            sw.WriteLine(pos);
            sw.WriteLine(elevation);
            sw.WriteLine(shift);

            sw.WriteLine(orientation);
            sw.WriteLine(box);
        }
        //-----------------------------------
        public void read(StreamReader sr)
        {
            sr.ReadLine();
            length = double.Parse(sr.ReadLine());
            width = double.Parse(sr.ReadLine());
            height = double.Parse(sr.ReadLine());
            weight = double.Parse(sr.ReadLine());

            pos = double.Parse(sr.ReadLine());
            elevation = double.Parse(sr.ReadLine());
            shift = double.Parse(sr.ReadLine());

            orientation = (orientationType)Enum.Parse(typeof(orientationType), sr.ReadLine());
            box = (boxType)Enum.Parse(typeof(boxType), sr.ReadLine());
        }
        //--------------------------------------
        public void switchToInches()
        {
            GeneralFunctions gf = new GeneralFunctions();

            length = gf.toInch(length);
            width = gf.toInch(width);
            height = gf.toInch(height);

            pos = gf.toInch(pos);
            elevation = gf.toInch(elevation);
            shift = gf.toInch(shift);
        }
        //--------------------------------------
        public  void switchToMillimeters()
        {
            GeneralFunctions gf = new GeneralFunctions();

            length = gf.toMillimeter(length);
            width = gf.toMillimeter(width);
            height = gf.toMillimeter(height);

            pos = gf.toMillimeter(pos);
            elevation = gf.toMillimeter(elevation);
            shift = gf.toMillimeter(shift);
        }
        //--------------------------------------
        public void rescale(double k)
        {
            pos *= k;
            elevation *= k;
            shift *= k;
            length *= k;
            width *= k;
            height *= k;
        }
        //--------------------------------------
        public void drawSide(double zoom, double xoff, double yoff, ElectroSelect which)
		{
			int col;
            Color seltxt = Color.Black;
            col = seltxt.ToArgb();

            int n;
            Graphics g;

			Pen p;
           
			// Draws straight onto the control, so the outline is not kept when the control
			// repaints.
			g = main.DrawArea.CreateGraphics();
			
			// Only sets selected; this method never clears it.
			if(which!=ElectroSelect.@out)
				selected= true;

			// On the first refresh there is no earlier outline, so the white erase pass is
			// skipped.
			if(!main.firstPictureRefresh)
			{
				main.currentX = Side_point[1].x;
				main.currentY = Side_point[1].y;

				p = new Pen(Color.White);
				for(n=2;n<=4;n++)
				{
					g.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)Side_point[n].x, (float)Side_point[n].y);
					main.currentX = Side_point[n].x;
					main.currentY = Side_point[n].y;
				}
				g.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)Side_point[1].x, (float)Side_point[1].y);
				p.Dispose();
			}

			// The vertical extent is height when regular and width when turned; the horizontal
			// extent is length in both.
			if(orientation==orientationType.regular)
			{
				Side_point[1].x = pos * zoom + xoff;
				Side_point[1].y = -elevation * zoom + yoff;

				Side_point[2].x = (pos + length) * zoom + xoff;
				Side_point[2].y = -elevation * zoom + yoff;

				Side_point[3].x = (pos + length) * zoom + xoff;
				Side_point[3].y = -(elevation + height) * zoom + yoff;

				Side_point[4].x = pos * zoom + xoff;
				Side_point[4].y = -(elevation + height) * zoom + yoff;
			}
			else//orientation==orientationType.turned
			{
				Side_point[1].x = pos * zoom + xoff;
				Side_point[1].y = -elevation * zoom + yoff;

				Side_point[2].x = (pos + length) * zoom + xoff;
				Side_point[2].y = -elevation * zoom + yoff;

				Side_point[3].x = (pos + length) * zoom + xoff;
				Side_point[3].y = -(elevation + width) * zoom + yoff;

				Side_point[4].x = pos * zoom + xoff;
				Side_point[4].y = -(elevation + width) * zoom + yoff;
			}
			
			// main.currentX/currentY act as a shared pen position that each segment advances.
			main.currentX = Side_point[1].x;
			main.currentY = Side_point[1].y;

			for(n=2;n<=4;n++)
			{
				// The colour is chosen per segment, and the value left from the last pass also
				// colours the closing edge back to corner 1.
				if(which==ElectroSelect.whole)
					col = Plane.selcol;
				else
					col = Color.Black.ToArgb();

				p = new Pen(Color.FromArgb(col));
				g.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)Side_point[n].x, (float)Side_point[n].y);
				p.Dispose();
				main.currentX = Side_point[n].x;
				main.currentY = Side_point[n].y;
			}
			p = new Pen(Color.FromArgb(col));
			g.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)Side_point[1].x, (float)Side_point[1].y);
			p.Dispose();
			g.Dispose();
		}
        //--------------------------------------
		public void initMouseValSide()
		{
			// Shift chooses whether the drag moves elevation or pos. This must run at press,
			// before selectsSide, and only acts when paint is whole.
			if(paint==ElectroSelect.whole)
			{
				if(main.shiftkey)
					initval = elevation;
				else
					initval = pos;
			}
			
		}
        //--------------------------------------
		public ElectroSelect testPositionSide(float x, float y)
		{
			ElectroSelect test = ElectroSelect.whole;
			test = ElectroSelect.@out;

			if(System.Math.Abs(Side_point[1].y-y) < 3 && x>Side_point[1].x && x<Side_point[2].x)
				test = ElectroSelect.whole;
					
			return test;
		}
        //--------------------------------------
		public void selectsSide(float x, float y)
		{
			if(paint==ElectroSelect.@out)
			{
				if(testPositionSide(x, y) == ElectroSelect.whole)
				{
					drawSide(main.zoom, main.xoff,main.yoff,ElectroSelect.whole);
					selected = true;
				}

				if(testPositionSide(x, y) == ElectroSelect.@out)
				{
					drawSide(main.zoom, main.xoff,main.yoff,ElectroSelect.@out);
					selected = false;
				}
			}
			
			if(paint==ElectroSelect.whole)
			{
				if(main.shiftkey)
				{
					// Negated because screen y grows downward. initval 50, yloc 250, y 240 and
					// zoom 2 give 50 + 10/2 = 55.
					elevation = (-(y-main.yloc) / main.zoom + initval);
					drawSide(main.zoom, main.xoff, main.yoff, ElectroSelect.whole);
				}
				else
				{
					pos = ( (x-main.xloc)/main.zoom + initval);
					drawSide(main.zoom, main.xoff, main.yoff, ElectroSelect.whole);
				}
			}
		}
       
		//--------------------------------------
        public void saveDXF_side(StreamWriter sw, int servoId)
        {
            int k;
			double s;
			double h1, v1;
            string boxname="";

			switch(box)
			{
				case boxType.servo:         boxname = "Servo_";         break;
				case boxType.receiver:      boxname = "Receiver_";      break;
				case boxType.accumulator:   boxname = "Accumulator_";   break;
			}

			// Scale 1 and zero offsets: the outline goes out in model units, not screen pixels.
			// Side_point, which drawSide later erases from, is put back at the end.
			Pixel[] shown = (Pixel[])Side_point.Clone();
			s = 1; 
			h1 = 0; v1 = 0;
            
			if(orientation==orientationType.regular)
			{
				Side_point[1].x = pos * s + h1;
				Side_point[1].y = -elevation * s + v1;

				Side_point[2].x = (pos + length) * s + h1;
				Side_point[2].y = -elevation * s + v1;

				Side_point[3].x = (pos + length) * s + h1;
				Side_point[3].y = -(elevation + height) * s + v1;

				Side_point[4].x = pos *s + h1;
				Side_point[4].y = -(elevation + height) * s + v1;
			}
			else//orientation==orientationType.turned
			{
				Side_point[1].x = pos * s + h1;
				Side_point[1].y = -elevation *s + v1;

				Side_point[2].x = (pos + length) * s + h1;
				Side_point[2].y = -elevation * s + v1;

				Side_point[3].x = (pos + length) * s + h1;
				Side_point[3].y = -(elevation + width) * s + v1;

				Side_point[4].x = pos * s + h1;
				Side_point[4].y = -(elevation + width) *s + v1;
			}
            
			// Negating y again cancels the screen flip, so the exported y of corner 1 equals
			// elevation.
			Plane.lineDXFto(sw, Side_point[1].x, -Side_point[1].y, 0, false, "NoName");

            for (k = 2; k <= 4; k++) //on the sketch they are O1...O4
            {
                Plane.lineDXFto(sw, Side_point[k].x, -Side_point[k].y, 0, true, boxname + servoId.ToString().Trim());
            }

            Plane.lineDXFto(sw, Side_point[1].x, -Side_point[1].y, 0, true, boxname + servoId.ToString().Trim());
            // Restores the on-screen corners so the next drawSide erases and hit-tests the
            // displayed outline.
            Side_point = shown;
        }
        //--------------------------------------
		public void drawHTop(double zoom, double xoff, double yoff, ElectroSelect which)
		{
			int col;
            Color seltxt = Color.Black;
            col = seltxt.ToArgb();
            int n;
            Graphics g,imggfx;
			Pen p;
			System.Drawing.Bitmap img = new System.Drawing.Bitmap(main.DrawArea.Width,main.DrawArea.Height);

			g = main.DrawArea.CreateGraphics();
           	imggfx=Graphics.FromImage(img);
	
			if(which!=ElectroSelect.@out)
				selected= true;

			p = new Pen(Color.White);

			if(!main.firstPictureRefresh)
			{
				main.currentX = htop_point[1].x;
				main.currentY = htop_point[1].y;

				for(n=2;n<=4;n++)
				{
					imggfx.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)htop_point[n].x, (float)htop_point[n].y);
					main.currentX = htop_point[n].x;
					main.currentY = htop_point[n].y;
				}
				imggfx.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)htop_point[1].x, (float)htop_point[1].y);
			}
			p.Dispose();

			if(orientation==orientationType.regular)
			{
				htop_point[1].x = pos * zoom + xoff;
				// The sideways span is centred on shift. With shift 5, width 15, zoom 1 and yoff
				// 300, corners 1–2 lie at y 287.5 and corners 3–4 at y 302.5.
				htop_point[1].y = -(shift + width / 2) * zoom + yoff;

				htop_point[2].x = (pos + length) * zoom + xoff;
				htop_point[2].y = -(shift + width / 2) * zoom + yoff;

				htop_point[3].x = (pos + length) * zoom + xoff;
				htop_point[3].y = -(shift - width / 2) * zoom + yoff;

				htop_point[4].x = pos * zoom + xoff;
				htop_point[4].y = -(shift - width / 2) * zoom + yoff;
			}
			else//orientation==orientationType.turned
			{
				htop_point[1].x = pos * zoom + xoff;
				htop_point[1].y = -(shift + height / 2) * zoom + yoff;

				htop_point[2].x = (pos + length) * zoom + xoff;
				htop_point[2].y = -(shift + height / 2) * zoom + yoff;

				htop_point[3].x = (pos + length) * zoom + xoff;
				htop_point[3].y = -(shift - height / 2) * zoom + yoff;

				htop_point[4].x = pos * zoom + xoff;
				htop_point[4].y = -(shift - height / 2) * zoom + yoff;
			}
			

			main.currentX = htop_point[1].x;
			main.currentY = htop_point[1].y;

			for(n=2;n<=4;n++)
			{
				if(which==ElectroSelect.whole)
					col = Plane.selcol;
				else
					col = Color.Black.ToArgb();

				p = new Pen(Color.FromArgb(col));
					
				imggfx.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)htop_point[n].x, (float)htop_point[n].y);
				p.Dispose();
				main.currentX = htop_point[n].x;
				main.currentY = htop_point[n].y;
			}

				p = new Pen(Color.FromArgb(col));
				imggfx.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)htop_point[1].x, (float)htop_point[1].y);
				p.Dispose();
			
			g.DrawImage(img,0,0);
			imggfx.Dispose();
			g.Dispose();
			img.Dispose();
			
			GC.Collect();
		}
        //--------------------------------------
		public void initMouseValHTop()
		{
			if(paint==ElectroSelect.whole)
			{
				if(main.shiftkey)
					initval = shift;
				else
					initval = pos;
			}
			
		}
        //--------------------------------------
		public ElectroSelect testPositionHTop(float x, float y)
		{
			ElectroSelect test = ElectroSelect.whole;
			test = ElectroSelect.@out;

			if(System.Math.Abs(htop_point[3].y-y) < 3 && x>htop_point[1].x && x<htop_point[2].x)
				test = ElectroSelect.whole;
					
			return test;
		}
        //--------------------------------------
		public void selectsHTop(float x, float y)
		{
			if(paint==ElectroSelect.@out)
			{
				if(testPositionHTop(x, y) == ElectroSelect.whole)
				{
					drawHTop(main.zoom, main.xoff,main.yoff,ElectroSelect.whole);
					selected = true;
				}

				if(testPositionHTop(x, y) == ElectroSelect.@out)
				{
					drawHTop(main.zoom, main.xoff,main.yoff,ElectroSelect.@out);
					selected = false;
				}
			}
			
			if(paint==ElectroSelect.whole)
			{
				if(main.shiftkey)
				{
					// Screen y is flipped as in the side view: initval 5, yloc 300, y 290 and zoom
					// 1 give shift 15.
					shift = (-(y-main.yloc) / main.zoom + initval);
					drawHTop(main.zoom, main.xoff,main.yoff,ElectroSelect.whole);
				}
				else
				{
					pos = ( (x-main.xloc) / main.zoom + initval);
					drawHTop(main.zoom, main.xoff,main.yoff,ElectroSelect.whole);
				}
			}
		}

		//--------------------------------------
        public void saveDXF_htop(StreamWriter sw, int servoId)
        {
            int k;
			double s;
			double h1, v1;
            string boxname="";

			switch(box)
			{
				case boxType.servo:         boxname = "Servo_";         break;
				case boxType.receiver:      boxname = "Receiver_";      break;
				case boxType.accumulator:   boxname = "Accumulator_";   break;
			}

			// Model units with no offset, the same as the side export; htop_point, which drawHTop
			// erases from, is put back at the end.
			Pixel[] shown = (Pixel[])htop_point.Clone();
			s = 1; 
			h1 = 0; v1 = 0;
            
			if(orientation==orientationType.regular)
			{
				htop_point[1].x = pos * s + h1;
				htop_point[1].y = -(shift + width / 2) * s + v1;

				htop_point[2].x = (pos + length) * s + h1;
				htop_point[2].y = -(shift + width / 2) * s + v1;

				htop_point[3].x = (pos + length) * s + h1;
				htop_point[3].y = -(shift - width / 2) * s + v1;

				htop_point[4].x = pos * s + h1;
				htop_point[4].y = -(shift - width / 2) * s + v1;
			}
			else//orientation==orientationType.turned
			{
				htop_point[1].x = pos * s + h1;
				htop_point[1].y = -(shift + height / 2) *s + v1;

				htop_point[2].x = (pos + length) * s + h1;
				htop_point[2].y = -(shift + height / 2) * s + v1;

				htop_point[3].x = (pos + length) * s + h1;
				htop_point[3].y = -(shift - height / 2) * s + v1;

				htop_point[4].x = pos * s + h1;
				htop_point[4].y = -(shift - height / 2) *s + v1;
			}
            
			Plane.lineDXFto(sw, htop_point[1].x, -htop_point[1].y, 0, false, "NoName");

            for (k = 2; k <= 4; k++) //on the sketch they are O1...O4
            {
                Plane.lineDXFto(sw, htop_point[k].x, -htop_point[k].y, 0, true, boxname + servoId.ToString().Trim());
            }

            Plane.lineDXFto(sw, htop_point[1].x, -htop_point[1].y, 0, true,boxname + servoId.ToString().Trim());
            htop_point = shown;
        }
		//--------------------------------------
        public void create()
        {
			if(orientation==orientationType.regular)
			{
				volume.x = length;
				volume.y = width;
				volume.z = height;
			}
			else
			{
				volume.x = length;
				volume.y = height;
				volume.z = width;
			}
            
			location.x = pos;
			location.y = shift - volume.y / 2;
			location.z = elevation;
        }
		
	}
}
