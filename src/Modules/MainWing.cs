/*
 * Keeps the plane's wing panels in the shared array Plane.WingA, indexed 1..nb_pan with every loop
 * here starting at 1. Each call (drawing, hit testing, printing, unit switching, rescaling and
 * file I/O) is passed on to all panels, while sel_part picks the single panel that the get and set
 * methods edit. Loading must read the panel count before the panel records, because read sizes and
 * refills the array from it. The airfoil read and write methods rely on nb_pan already matching
 * the array.
 */
using System;
using System.IO;
using System.Drawing.Printing;

namespace RcCADcs.Modules
{
	public static class MainWing
	{
		/// <summary>
		/// nb_pan is both the panel count and the highest used index of Plane.WingA; sel_part must
		/// lie in 1..nb_pan.
		/// </summary>
		public static int sel_part,nb_pan;
		/// <summary>
		/// Handed to every panel that init creates, and to any panel whose Main is null when
		/// drawVTop runs.
		/// </summary>
		static RC_CAD main;

		public static RC_CAD Main
		{
			get
			{
			
				return main;
			}
			set
			{
			
				main = value;
			}
		}
		/// <summary>
		/// Rebuilds the array with length nb_pan+1, puts fresh initialized panels in slots
		/// 1..nb_pan and selects panel 1. Old entries are copied first, but the loop overwrites
		/// slots 1..nb_pan, so only slot 0 keeps its earlier value.
		/// </summary>
		public static void init()
		{
			int i;
			SymWingSections[] tmp = new SymWingSections[nb_pan+1];
			if (Plane.WingA!=null)
			{
				Array.Copy(Plane.WingA, tmp, Math.Min(Plane.WingA.Length,tmp.Length));
			}
			Plane.WingA = tmp;
			
			for (i=  1; i<= nb_pan; i++)
			{
				SymWingSections mwing = new SymWingSections();
				mwing.init();
				mwing.main = main;
				Plane.WingA[i] = mwing;
				Plane.WingA[i].main = main;
			}
			sel_part = 1;
		}
		
		/// <summary>
		/// Clears the panel references but keeps the array length and nb_pan, so init must run
		/// before any other panel loop.
		/// </summary>
		public static void free()
		{
			int i;
			for (i=  1; i<= nb_pan; i++)
			{
				Plane.WingA[i] = null;
			};
		}
		/// <summary>
		/// Adds panel nb_pan after the caller has raised nb_pan, keeps the earlier panels, and
		/// derives the new panel's geometry from panel nb_pan-1. For example, a previous span of
		/// 1000, shift of 0 and length2 of 400 give span 300, shift 1000, length1 400 and length2
		/// 280.
		/// </summary>
		public static void initNewPart()
		{
			Array.Resize(ref  Plane.WingA, nb_pan+1);
			Plane.WingA[nb_pan] = new SymWingSections();
			Plane.WingA[nb_pan].init();
			Plane.WingA[nb_pan].pos1 = Plane.WingA[nb_pan-1].pos1 + Plane.WingA[nb_pan-1].pos2;
			Plane.WingA[nb_pan].pos2 = 0;
			Plane.WingA[nb_pan].span = Plane.WingA[nb_pan-1].span*0.3;
			Plane.WingA[nb_pan].length1 = Plane.WingA[nb_pan-1].length2;
			Plane.WingA[nb_pan].length2 = Plane.WingA[nb_pan].length1*0.7;
			Plane.WingA[nb_pan].elevation1 = Plane.WingA[nb_pan-1].elevation2 + Plane.WingA[nb_pan-1].elevation1;
			Plane.WingA[nb_pan].elevation2 = 0;
			Plane.WingA[nb_pan].thickness1 = Plane.WingA[nb_pan-1].thickness2;
			Plane.WingA[nb_pan].thickness2 =  Plane.WingA[nb_pan].thickness1;
			Plane.WingA[nb_pan].shift = Plane.WingA[nb_pan-1].span + Plane.WingA[nb_pan-1].shift;
		}
		/// <summary>
		/// Writes the count line that read parses first, then each panel's record in order.
		/// </summary>
		public static void save(StreamWriter sw)
		{
			int i;
			sw.WriteLine(nb_pan);
			for (i = 1; i <= nb_pan; i++)
			{
				Plane.WingA[i].save(sw);
			}
		}
		
		/// <summary>
		/// No count is written; read_airfoil reads back exactly nb_pan records, so nb_pan must
		/// already match.
		/// </summary>
		public static void save_airfoil(StreamWriter sw)
		{
			int i;
			for (i = 1; i <= nb_pan; i++)
			{
				Plane.WingA[i].save_airfoil(sw);
			}
		}
		
		public static void read_airfoil(StreamReader sr)
		{
			int i;
			for (i = 1; i <= nb_pan; i++)
			{
				Plane.WingA[i].read_airfoil(sr);
			}
		}
		public static void read(StreamReader sr)
		{
			int i;
			// init must run once the count is known, since it sizes the array from nb_pan and
			// discards the earlier panels.
			nb_pan = int.Parse(sr.ReadLine());
			init();
			for (i = 1; i <= nb_pan; i++)
			{
				Plane.WingA[i].read(sr);
			}
		}
		/// <summary>
		/// Older format in which panel 1 must already exist, since neither branch calls init. A
		/// count of 2 grows the array and loads both records; otherwise panel 1 is read and the
		/// second record goes into a throwaway panel so that the stream moves past it, while nb_pan
		/// keeps the parsed count.
		/// </summary>
		public static void readV17(StreamReader sr)
		{
			SymWingSections sm = null;
			nb_pan = int.Parse(sr.ReadLine());
			if (nb_pan == 2)
			{
				initNewPart();
				Plane.WingA[1].read(sr);
				Plane.WingA[2].read(sr);
			}
			else
			{
			
			
				sm = new SymWingSections();
				sm.init();
				Plane.WingA[1].read(sr);
				sm.read(sr);
				sm = null;
			}
		}
		/// <summary>
		/// Same layout as readV17, using readV101 records; readV0212 below follows it too.
		/// </summary>
		public static void readV101(StreamReader sr)
		{
			nb_pan = int.Parse(sr.ReadLine());
			SymWingSections sm = null;
			if (nb_pan == 2)
			{
				initNewPart();
				Plane.WingA[1].readV101(sr);
				Plane.WingA[2].readV101(sr);
			}
			else
			{
			
			
				sm = new SymWingSections();
				sm.init();
				Plane.WingA[1].readV101(sr);
				sm.readV101(sr);
				sm = null;
			}
		}
		public static void readV0212(StreamReader sr)
		{
			nb_pan = int.Parse(sr.ReadLine());
			SymWingSections sm = null;
			if (nb_pan == 2)
			{
				initNewPart();
				Plane.WingA[1].readV0212(sr);
				Plane.WingA[2].readV0212(sr);
			}
			else
			{
			
			
				sm = new SymWingSections();
				sm.init();
				Plane.WingA[1].readV0212(sr);
				sm.readV0212(sr);
				sm = null;
			}
		}
		
		public static void rescale(double k)
		{
			int i;
			for (i = 1; i <= nb_pan; i++)
			{
				Plane.WingA[i].rescale(k);
			}
		}
		/// <summary>
		/// RGB is a struct, so each panel stores its own copy of c.
		/// </summary>
		public static void setColor(RGB c)
		{
			int i;
			for (i = 1; i <= nb_pan; i++)
			{
				Plane.WingA[i].color = c;
			}
		}
		public static void drawVTop(double zoom, double xoff, double yoff, SymWingSections.WingSelect which)
		{
			int i;
			for (i=1; i <= nb_pan; i++)
			{
				if (Plane.WingA[i].Main == null)
				{
					Plane.WingA[i].Main = main;
				}
				Plane.WingA[i].drawVTop(zoom, xoff, yoff, -1, -1, -1, -1, which);
			}
			
		}
		
		public static void selectsVTop(float x, float y)
		{
			int i;
			for (i=1; i <= nb_pan; i++)
			{
				Plane.WingA[i].selectsVTop(x, y);
			}
		}
		
		/// <summary>
		/// Hit tests the panels in order, storing each result in paint and resetting that panel's
		/// mouse values. Once a panel reports whole, every later panel is marked whole without
		/// being tested and the method returns; with three panels and panel 2 hit as whole, panel 3
		/// is set whole too.
		/// </summary>
		public static void testPaintVTop(float x, float y)
		{
			int i,j;
			for (i=1; i <= nb_pan; i++)
			{
				Plane.WingA[i].paint = Plane.WingA[i].testPositionVTop(x, y);
				Plane.WingA[i].initMouseValVTop();
				if (Plane.WingA[i].paint ==SymWingSections.WingSelect.whole)
				{
					for (j = i + 1; j <= nb_pan; j++)
					{
						Plane.WingA[j].paint = SymWingSections.WingSelect.whole;
						Plane.WingA[j].initMouseValVTop();
					}
					return;
				}
			}
			
		}
		
		public static void drawFront(double zoom, double xoff, double yoff)
		{
			int i;
			for (i=1; i <= nb_pan; i++)
			{
				Plane.WingA[i].drawFront(zoom, xoff, yoff, -1, -1, -1, -1);
			}
		}
		
		public static void selectsFront(float x, float y)
		{
			int i;
			for (i=1; i <= nb_pan; i++)
			{
				Plane.WingA[i].selectsFront(x, y);
			}
		}
		
		/// <summary>
		/// Front-view counterpart of testPaintVTop, with the same rule for passing whole on to
		/// later panels.
		/// </summary>
		public static void testPaintFront(float x, float y)
		{
			int i,j;
			for (i=1; i <= nb_pan; i++)
			{
				Plane.WingA[i].paint = Plane.WingA[i].testPositionFront(x, y);
				Plane.WingA[i].initMouseValFront();
				if (Plane.WingA[i].paint == SymWingSections.WingSelect.whole)
				{
					for (j=i + 1; j <= nb_pan; j++)
					{
						Plane.WingA[j].paint = SymWingSections.WingSelect.whole;
						Plane.WingA[j].initMouseValFront();
					}
					return;
				}
			}
		}
		
		/// <summary>
		/// This setter and each getter and setter after it act only on panel sel_part.
		/// </summary>
		public static void setLength1(double l)
		{
			Plane.WingA[sel_part].length1 = l;
		}
		
		public static void setLength2(double l)
		{
			Plane.WingA[sel_part].length2 = l;
		}
		
		public static void setPos1(double l)
		{
			Plane.WingA[sel_part].pos1 = l;
		}
		
		public static void setPos2(double l)
		{
			Plane.WingA[sel_part].pos2 = l;
		}
		
		public static void setElevation1(double l)
		{
			Plane.WingA[sel_part].elevation1 = l;
		}
		
		public static void setElevation2(double l)
		{
			Plane.WingA[sel_part].elevation2 = l;
		}
		
		public static void setShift(double l)
		{
			Plane.WingA[sel_part].shift = l;
		}
		
		public static void setSpan(double l)
		{
			Plane.WingA[sel_part].span = l;
		}
		
		public static void setThickness1(double l)
		{
			Plane.WingA[sel_part].thickness1 = l;
		}
		
		public static void setThickness2(double l)
		{
			Plane.WingA[sel_part].thickness2 = l;
		}
		
		public static double getLength1()
		{
			return Plane.WingA[sel_part].length1;
		}
		
		public static double getLength2()
		{
			return  Plane.WingA[sel_part].length2;
		}
		
		public static double getPos1()
		{
			return  Plane.WingA[sel_part].pos1;
		}
		
		public static double getPos2()
		{
			return  Plane.WingA[sel_part].pos2;
		}
		
		public static double getElevation1()
		{
			return  Plane.WingA[sel_part].elevation1;
		}
		
		public static double getElevation2()
		{
			return  Plane.WingA[sel_part].elevation2;
		}
		
		public static double getThickness1()
		{
			return  Plane.WingA[sel_part].thickness1;
		}
		
		public static double getThickness2()
		{
			return  Plane.WingA[sel_part].thickness2;
		}
		
		public static double getShift()
		{
			return  Plane.WingA[sel_part].shift;
		}
		
		public static double getSpan()
		{
			return  Plane.WingA[sel_part].span;
		}
		
		public static bool paint()
		{
			bool result = false;
			int i;
			result = false;
			for (i = 1; i <= nb_pan; i++)
			{
				if (Plane.WingA[i].paint != SymWingSections.WingSelect.@out)
				{
					result = true;
					break;
				}
			}
			return result;
		}
		public static bool selected()
		{
			bool result = false;
			
			int i;
			result = false;
			for (i = 1; i <= nb_pan; i++)
			{
				if (Plane.WingA[i].selected)
				{
					result = true;
					break;
				}
			}
			
			return result;
		}
		/// <summary>
		/// Returns the selected_part of the first selected panel, or airfoilE when no panel is
		/// selected.
		/// </summary>
		public static SymWingSections.WingSelect selected_part()
		{
			SymWingSections.WingSelect result = SymWingSections.WingSelect.airfoilE;
			int i;
			for (i = 1; i <= nb_pan; i++)
			{
				if (Plane.WingA[i].selected)
				{
					result = Plane.WingA[i].selected_part;
					break;
				}
			}
			
			return result;
		}
		
		public static void paintOut()
		{
			int i;
			for (i = 1; i <= nb_pan; i++)
			{
				Plane.WingA[i].paint = SymWingSections.WingSelect.@out;
			}
		}
		
		public static void selectFalse()
		{
			int i;
			for (i = 1; i <= nb_pan; i++)
			{
				Plane.WingA[i].selected = false;
			}
		}
		
		public static void printVTop(PrintPageEventArgs e, double zoom, double xoff, double yoff)
		{
			int i;
			for (i = 1; i <= nb_pan; i++)
			{
				Plane.WingA[i].printVTop(e, zoom, xoff, yoff);
			}
		}
		
		public static void printFront(PrintPageEventArgs e, double zoom, double xoff, double yoff)
		{
			int i;
			for (i = 1; i <= nb_pan; i++)
			{
				Plane.WingA[i].printFront(e, zoom, xoff, yoff);
			}
		}

		/// <summary>
		/// Setting this changes only nb_pan; the array is resized only by init or initNewPart.
		/// </summary>
		public static int nb_parts
		{
			get
			{
				
				return nb_pan;
			}
			set
			{
				
				nb_pan = value;
			}
		}
		public static void switchToMillimeters()
		{
			int i;
			for (i= 1; i <= nb_pan; i++)
			{
				Plane.WingA[i].switchToMillimeters();
			}
		}
		public static void switchToInches()
		{  
			int i;
			for (i= 1; i <= nb_pan; i++)
			{
				Plane.WingA[i].switchToInches();
			}
		}
		/// <summary>
		/// Each panel gets nb set to 0 before allocate, then loads the same airfoil file and
		/// rebuilds through create.
		/// </summary>
		public static void loadCreateAirfoil(string filename)
		{
			int i;
			int tmp = 0;
			for (i = 1; i <= nb_pan ; i++)
			{
				Plane.WingA[i].nb = tmp;
				Plane.WingA[i].allocate();
				Plane.WingA[i].loadAirfoilFile(filename);
				Plane.WingA[i].create();
			}
		}

		
	}
}
