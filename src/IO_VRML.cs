/*
 * Writes an aircraft model as a VRML 2.0 text scene through a caller-owned StreamWriter, one
 * nested block per call. The writers keep no state, so the caller must call them in bracket order:
 * init once, then for each object startObject, locate, a geometry writer (sphere, extrude,
 * extrudeVert, extrudeMeshSections or boxMesh) and color, then endObject, and finally endFile.
 * Each opener leaves braces or brackets open that a later call closes, so skipping or reordering a
 * call leaves the file unbalanced. The face writers number points from zero in the order they
 * print them.
 */
using System;
using System.IO;
using RcCADcs.Modules;

namespace RcCADcs
{
	public static class IO_VRML
	{
		/// <summary>
		/// Shared static handle read only by setdsdd; it must be assigned through demoMessageGetSet
		/// before setdsdd runs, or reading KeyText fails on null.
		/// </summary>
		private static DemoMessage demoMessage;
		public static DemoMessage demoMessageGetSet
		{
			get{ return demoMessage; }
			set{ demoMessage = value;}
		}
		/// <summary>
		/// Opens the root Transform and its children list and adds a headlight EXAMINE
		/// NavigationInfo; endFile closes both. The version prints as Major.Minor.Revision, so
		/// version 1.2.3 prints as 1.2.3.
		/// </summary>
		public static void init (Version vrs, StreamWriter sw)
		{
			sw.WriteLine ("#VRML V2.0 utf8");
			sw.WriteLine ("#File produced with RcCad V "+ vrs.Major + "." + vrs.Minor + "." + vrs.Revision );
			sw.WriteLine ("Transform");
			sw.WriteLine ("{");
			sw.WriteLine (" children");
			sw.WriteLine (" [");
			sw.WriteLine (" NavigationInfo { headlight TRUE type \"EXAMINE\"}");
		}
		/// <summary>
		/// Opens one object's Transform after a # comment line holding the name; locate must follow
		/// to give its translation and to open children and Shape.
		/// </summary>
		public static void startObject (StreamWriter sw, string name)
		{
			sw.WriteLine(" # "+ name);
			sw.WriteLine(" Transform");
			sw.WriteLine(" {");
		}
		
		public static void locate(StreamWriter sw, Vector pos)
		{
			sw.WriteLine(" translation " + pos.x + " " + pos.y + " " + pos.z);
			sw.WriteLine(" children");
			sw.WriteLine(" [");
			sw.WriteLine(" Shape");
			sw.WriteLine(" {");
		}
		public static void sphere(StreamWriter sw, double r)
		{
			sw.WriteLine(" geometry Sphere { radius " + r + "}");
		}
		/// <summary>
		/// Builds a closed skin of triangles between the two airfoil outlines of ws. Points 1..nb
		/// of airfoil1 get indices 0..nb-1 and points 1..nb of airfoil2 get nb..2nb-1. Each of the
		/// nb gaps between neighbouring outline points, including the wrap from point nb back to
		/// point 1, becomes two triangles, 2*nb faces in all.
		/// </summary>
		public static void extrude(StreamWriter sw, WingSection ws, string texdir)
		{
			sw.WriteLine ("        geometry IndexedFaceSet");
			sw.WriteLine ("        {");
			sw.WriteLine ("          creaseAngle 60");
			sw.WriteLine ("          coord Coordinate");
			sw.WriteLine ("          {");
			sw.WriteLine ("            point");
			sw.WriteLine ("            [");
			
			short i=0;
			for (i=1;i<=ws.nb;i++){
				sw.WriteLine(ws.airfoil1Get(i).x+" "+ws.airfoil1Get(i).y +" "+ ws.airfoil1Get(i).z+",");
			}
			for (i=1;i<=(ws.nb-1);i++){
				sw.WriteLine(ws.airfoil2Get(i).x+" "+ws.airfoil2Get(i).y +" "+ ws.airfoil2Get(i).z+",");
			}
			// The last point is written outside the loop so the list ends without a trailing
			// comma.
			sw.WriteLine(ws.airfoil2Get(ws.nb).x+" "+ws.airfoil2Get(ws.nb).y +" "+ ws.airfoil2Get(ws.nb).z);
			sw.WriteLine ("            ]");
			sw.WriteLine ("          }");
			sw.WriteLine ("          coordIndex");
			sw.WriteLine ("          [");
			int nbl = ws.nb;
			
			// First triangle of each quad: airfoil1 point i, then airfoil2 points i+1 and i. With
			// nb=3, points 0,1,2 and 3,4,5 give (0,4,3) and (1,5,4).
			for (i=1;i<=nbl-1;i++){ sw.Write(i-1); sw.Write(", "); sw.Write(nbl+i); sw.Write(", "); sw.Write(nbl+i-1); sw.Write(", -1,"); sw.Write("\n");}
			// Wraps the last gap back to the first point; with nb=3 this writes (2,3,5).
			sw.Write(nbl-1); sw.Write(", "); sw.Write(nbl); sw.Write(", "); sw.Write(nbl+nbl-1); sw.Write(", -1,");
			// Second triangle of each quad: airfoil1 points i and i+1, then airfoil2 point i+1;
			// with nb=3 these are (0,1,4) and (1,2,5).
			for (i=1;i<=nbl-1;i++){ sw.Write(i-1); sw.Write(", "); sw.Write(i); sw.Write(", "); sw.Write(nbl+i); sw.Write(", -1,");}
			// Second wrap triangle, (2,0,3) for nb=3, which closes the outline loop.
			sw.Write(nbl-1); sw.Write(", "); sw.Write(0); sw.Write(", "); sw.Write(nbl); sw.Write(", -1,");
			sw.WriteLine ("          ]");
			
			if (!String.IsNullOrEmpty(ws.texture_filename)){
				sw.WriteLine ("          texCoord TextureCoordinate ");
				sw.WriteLine ("          {");
				sw.WriteLine ("            point");
				sw.WriteLine ("            [");
				// Texture points follow the coordinate order, airfoil1 at v=1 and airfoil2 at v=0;
				// for "right" u is negated, so a tex1get value of 0.25 is written as -0.25.
				if (texdir == "right"){
					for (i=1;i<=nbl;i++){sw.WriteLine((-ws.tex1get(i))+" 1 ");}
					for (i=1;i<=ws.nb;i++){sw.WriteLine((-ws.tex2get(i))+" 0 ");}
				}
				else
				{
					for	(i=1;i<=nbl;i++){sw.WriteLine(ws.tex1get(i)+" 1 ");}
					for (i=1;i<=ws.nb;i++){sw.WriteLine(ws.tex2get(i)+" 0 ");}
				}
				sw.WriteLine ("          ]");
				sw.WriteLine ("        }");
				sw.WriteLine ("          texCoordIndex");
				sw.WriteLine ("          [");
				// Repeats the face pattern above so each corner's texture point has the same index
				// as its coordinate.
				for (i=1;i<=nbl-1;i++){ sw.Write(i-1); sw.Write(", "); sw.Write(nbl+i); sw.Write(", "); sw.Write(nbl+i-1); sw.Write(", -1,");}
				sw.Write(nbl-1); sw.Write(", "); sw.Write(nbl); sw.Write(", "); sw.Write(nbl+nbl-1); sw.Write(", -1,");
				for (i=1;i<=nbl-1;i++){ sw.Write(i-1); sw.Write(", "); sw.Write(i); sw.Write(", "); sw.Write(nbl+i); sw.Write(", -1,");}
				sw.Write(nbl-1); sw.Write(", "); sw.Write(0); sw.Write(", "); sw.Write(nbl); sw.Write(", -1,");
				sw.WriteLine ("          ]");
			}
			sw.WriteLine ("          solid FALSE");
			sw.WriteLine ("        }");
		}
		
		/// <summary>
		/// Same skin and face layout as extrude, with sym passed to the outline getters; here u is
		/// never negated and v is flipped, with airfoil1 at 0 and airfoil2 at 1.
		/// </summary>
		public static void extrudeVert (StreamWriter sw, VertWingSection ws, bool sym)
		{
			sw.WriteLine ("        geometry IndexedFaceSet");
			sw.WriteLine ("        {");
			sw.WriteLine ("          creaseAngle 60");
			sw.WriteLine ("          coord Coordinate");
			sw.WriteLine ("          {");
			sw.WriteLine ("            point");
			sw.WriteLine ("            [");
			int i;
			for (i=1; i <= ws.nb; i++) {
				sw.WriteLine (ws.airfoil1Get (i, sym).x + " " + ws.airfoil1Get (i, sym).y + " " + ws.airfoil1Get (i, sym).z + ",");
			}
			// As in extrude, the last airfoil2 point is written after the loop, without a comma.
			for (i=1; i <= ws.nb - 1; i++) {
				sw.WriteLine (ws.airfoil2Get (i, sym).x + " " + ws.airfoil2Get (i, sym).y + " " + ws.airfoil2Get (i, sym).z + ",");
			}
			sw.WriteLine (ws.airfoil2Get (ws.nb, sym).x + " " + ws.airfoil2Get (ws.nb, sym).y + " " + ws.airfoil2Get (ws.nb, sym).z);
			sw.WriteLine ("            ]");
			sw.WriteLine ("          }");
			sw.WriteLine ("          coordIndex");
			sw.WriteLine ("          [");
			int nbl = ws.nb;
			
			for (i=1; i <= nbl - 1; i++) {
				sw.Write (i - 1);
				sw.Write (", ");
				sw.Write (nbl + i);
				sw.Write (", ");
				sw.Write (nbl + i - 1);
				sw.Write (", -1,");
			}

			sw.Write (nbl - 1);
			sw.Write (", ");
			sw.Write (nbl);
			sw.Write (", ");
			sw.Write (nbl + nbl - 1);
			sw.Write (", -1,");
			for (i = 1; i <= nbl - 1; i++) {
				sw.Write (i - 1);
				sw.Write (", ");
				sw.Write (i);
				sw.Write (", ");
				sw.Write (nbl + i);
				sw.Write (", -1,");
			}

			sw.Write (nbl - 1);
			sw.Write (", ");
			sw.Write (0);
			sw.Write (", ");
			sw.Write (nbl);
			sw.Write (", -1,");
			sw.WriteLine ("          ]");
			
			if (!String.IsNullOrEmpty(ws.texture_filename)) {
				sw.WriteLine ("          texCoord TextureCoordinate ");
				sw.WriteLine ("          {");
				sw.WriteLine ("            point");
				sw.WriteLine ("            [");
				for (i=1; i <= nbl; i++) {
					sw.WriteLine (ws.tex1get (i) + " 0 ");
				}
				for (i=1; i <= ws.nb; i++) {
					sw.WriteLine (ws.tex2get (i) + " 1 ");
				}
				sw.WriteLine ("          ]");
				sw.WriteLine ("        }");
				sw.WriteLine ("          texCoordIndex");
				sw.WriteLine ("          [");
				for (i=1; i <= nbl - 1; i++) {
					sw.Write (i - 1);
					sw.Write (", ");
					sw.Write (nbl + i);
					sw.Write (", ");
					sw.Write (nbl + i - 1);
					sw.Write (", -1,");
				}
				sw.Write (nbl - 1);
				sw.Write (", ");
				sw.Write (nbl);
				sw.Write (", ");
				sw.Write (nbl + nbl - 1);
				sw.Write (", -1,");
				for (i = 1; i <= nbl - 1; i++) {
					sw.Write (i - 1);
					sw.Write (", ");
					sw.Write (i);
					sw.Write (", ");
					sw.Write (nbl + i);
					sw.Write (", -1,");
				}
				sw.Write (nbl - 1);
				sw.Write (", ");
				sw.Write (0);
				sw.Write (", ");
				sw.Write (nbl);
				sw.Write (", -1,");
				sw.WriteLine ("          ]");
			}
			sw.WriteLine ("          solid FALSE");
			sw.WriteLine ("        }");
		}
		
		
		/// <summary>
		/// Writes a body made of nb_sections rings of nb_cross points each. Ring ii, point j1 gets
		/// index (ii-1)*nb_cross + j1-1, so with nb_cross=8 the first point of ring 2 is index 8. A
		/// transparent mesh gets faces only on a middle band of each ring; otherwise
		/// meshSectionsIndex writes the whole closed surface.
		/// </summary>
		public static void extrudeMeshSections (StreamWriter sw, Modules.MeshSections ms, bool sym)
		{
			int i,j;
			int offn = 0;
			int last;
			Vector Tv1;
			Tv1 = new Vector();
			sw.WriteLine ("        geometry IndexedFaceSet");
			sw.WriteLine ("        {");
			sw.WriteLine ("          creaseAngle 70");
			sw.WriteLine ("          coord Coordinate");
			sw.WriteLine ("          {");
			sw.WriteLine ("            point");
			sw.WriteLine ("            [");
			int ii=0,j1=0;
			for (ii=1;ii<=ms.nb_sections;ii++){
				for (j1=1;j1<=ms.nb_cross;j1++){
					Tv1 = ms.SectionGet(j1,ii,sym);
					// The very last point is held back here and written after the loops without a
					// comma; Tv1 still holds it then.
					if(ii!=ms.nb_sections || j1!=ms.nb_cross){
						sw.WriteLine(Tv1.x+" "+Tv1.y+" "+Tv1.z+",");
					}
				}
			}
			sw.WriteLine(Tv1.x+" "+Tv1.y +" "+Tv1.z);
			sw.WriteLine ("            ]");
			sw.WriteLine ("          }");
			sw.WriteLine ("          coordIndex");
			sw.WriteLine ("          [");
			last = ms.nb_cross;
			// The band runs from j = nb_cross/4+1 to nb_cross-nb_cross/4 with integer division.
			// With nb_cross=8, j goes 3..6, covering ring points 2 to 6, and no wrap faces are
			// written.
			if (ms.transparent)
			{
				for (i=1;i<=ms.nb_sections-1;i++)
				{
					for (j=ms.nb_cross/4+1;j<=ms.nb_cross-ms.nb_cross/4;j++)
					{
						offn = (i-1)*ms.nb_cross;
						sw.WriteLine((j-1+offn)+", "+(ms.nb_cross+j+offn)+", "+(ms.nb_cross+j-1+offn)+", -1,");
					}
				}
				for (i=1;i<=ms.nb_sections-1;i++)
				{
					for (j=ms.nb_cross/4+1;j<=ms.nb_cross-ms.nb_cross/4;j++)
					{
						if(j!=ms.nb_sections-1 || j!=ms.nb_cross-ms.nb_cross/4)
						{
							offn = (i-1)*ms.nb_cross;
							sw.WriteLine((j-1+offn)+", "+(j+offn)+", "+(last+j+offn)+", -1,");
						}
					}
				}
				offn = (i-1)*ms.nb_cross;
			}
			else
				meshSectionsIndex(sw, ms);
			sw.WriteLine ("          ]");
			
			// One texture point per mesh point, in the same ring order, with v negated.
			if (!String.IsNullOrEmpty(ms.texture_filename))
			{
				sw.WriteLine ("          texCoord TextureCoordinate ");
				sw.WriteLine ("          {");
				sw.WriteLine ("            point");
				sw.WriteLine ("            [");
				for (ii=1;ii<=ms.nb_sections;ii++){
					for (j1=1;j1<=ms.nb_cross;j1++){
						sw.WriteLine(ms.texGet(j1,ii).x+" "+(-ms.texGet(j1,ii).y));
					}
				}
				sw.WriteLine ("          ]");
				sw.WriteLine ("        }");
				// A transparent mesh has faces for only part of each ring. Without texCoordIndex,
				// VRML picks texture points by coordIndex, which numbers them like the mesh points.
				if (!ms.transparent)
				{
					sw.WriteLine ("          texCoordIndex");
					sw.WriteLine ("          [");
					meshSectionsIndex(sw, ms);
					sw.WriteLine ("          ]");
				}
			}
			sw.WriteLine ("          solid FALSE");
			sw.WriteLine ("        }");
		}

		/// <summary>
		/// Writes the faces of an opaque body mesh, for its coordIndex and its texCoordIndex: two
		/// triangles per quad between section i and section i+1. The line after each inner loop
		/// closes the ring of that section pair.
		/// </summary>
		static void meshSectionsIndex (StreamWriter sw, Modules.MeshSections ms)
		{
			int i,j;
			int offn = 0;
			int last = ms.nb_cross;
			for (i=1;i<=ms.nb_sections-1;i++)
			{
				for (j=1;j<=ms.nb_cross-1;j++)
				{
					offn = (i-1)*ms.nb_cross;
					// offn is the index of the first point of ring i; with nb_cross=4 and i=1 this
					// writes (0,5,4), (1,6,5) and (2,7,6).
					sw.WriteLine((j-1+offn)+", "+(ms.nb_cross+j+offn)+", "+(ms.nb_cross+j-1+offn)+", -1,");
				}
				// Seam triangle, (3,4,7) in that example; it uses the offn left by the inner loop.
				sw.WriteLine((ms.nb_cross-1+offn)+", "+(ms.nb_cross+offn)+", "+(ms.nb_cross+ms.nb_cross-1+offn)+", -1,");
			}
			for (i=1;i<=ms.nb_sections-1;i++)
			{
				for (j=1;j<=ms.nb_cross-1;j++)
				{
					if(j!=ms.nb_sections-1 || j!=ms.nb_cross-ms.nb_cross/4)
					{
						offn = (i-1)*ms.nb_cross;
						// With nb_cross=4 this writes (0,1,5), (1,2,6) and (2,3,7), so each
						// section pair gets 2*nb_cross triangles in all.
						sw.WriteLine((j-1+offn)+", "+(j+offn)+", "+(last+j+offn)+", -1,");
					}
				}
				// Recomputed so the seam triangle, (3,0,4) in the example, uses this pair's offset
				// even when the inner loop writes nothing.
				offn = (i-1)*ms.nb_cross;
				sw.WriteLine((last-1+offn)+", "+(offn)+", "+(last+offn)+", -1");
			}
		}

		public static void boxMesh(StreamWriter sw, Vector v)
		{

			sw.WriteLine ("        geometry  Box ");
			sw.WriteLine ("        {");
			sw.WriteLine ("          size "+v.x
							        +" "+v.y
							        +" "+v.z);
			sw.WriteLine ("        }");
		}
		
		
		
		/// <summary>
		/// Writes the Shape's appearance. RGB channels in 0..255 are divided by 255 into VRML's
		/// 0..1 range, and because the fields are doubles, 128 gives about 0.502 rather than 0. An
		/// ImageTexture with url tex is always written, and rep sets repeatS and repeatT together.
		/// </summary>
		static public void color(StreamWriter sw, RGB col, string tex, bool rep)
		{
			sw.WriteLine("          appearance Appearance");
			sw.WriteLine("          {");
			sw.WriteLine ("            material Material");
			sw.WriteLine ("            {");
			sw.WriteLine ("              diffuseColor " + (col.r / 255) + " " + (col.g / 255) + " " + (col.b / 255));
			sw.WriteLine ("              transparency 0");
			sw.WriteLine ("            }");
			sw.WriteLine ("            texture ImageTexture {");
			if(!rep){
				sw.WriteLine("            repeatS FALSE");
				sw.WriteLine("            repeatT FALSE");
				
			}
			else {
				sw.WriteLine("            repeatS TRUE");
				sw.WriteLine("            repeatT TRUE");
			}
			sw.WriteLine("            url \"" + tex + "\"");
			sw.WriteLine("                       }");
			sw.WriteLine ("          }");
		}
		
		/// <summary>
		/// Closes the Shape, the children list and the Transform opened by startObject and locate.
		/// </summary>
		public static void endObject(StreamWriter sw)
		{
			sw.WriteLine ("        }");
			sw.WriteLine ("      ]");
			sw.WriteLine ("    }");
		}
		/// <summary>
		/// Closes the root children list and Transform opened by init.
		/// </summary>
		public static void endFile(StreamWriter sw)
		{
			sw.WriteLine ("  ]");
			sw.WriteLine ("}");
		}
		/// <param name="d">Reference to true/false variable</param>
		/// <param name="k">to check against ( d = k )</param>
		public static void setdsdd(ref bool d, double k)
		{
			double er = 0;
			// TryParse leaves er at 0 when the text is not a number, so such text compares as 0;
			// the match uses exact double equality.
			double.TryParse(demoMessage.KeyText.Text, out er);
			d = (k == er);
			
		}
		
		
	}
	
	
	
}
