/*
 * Keeps every fuselage of the model in a static, 1-based array of MeshSections and routes editing,
 * drawing, printing, DXF export, rescaling and file loading to them. Slot 0 is never used:
 * fuselage i lives at index i for i from 1 to nb_fus, and the array always has nb_fus + 2 slots
 * after a resize. Most properties and single-view methods forward to the fuselage at sel_fus,
 * while model-wide operations loop over all of them. Visibility comes from the shared objectList:
 * the Tag of list item i-1, parsed as a bool, says whether fuselage i is built and drawn. Set
 * objectList and Main before any drawing, selection or create call.
 */
using System;
using System.IO;
using System.Drawing.Printing;

namespace RcCADcs.Modules {
	public static class Fuselage {
		/// <summary>
		/// 1-based slot of the selected fuselage; keep it between 1 and nb_fus, since every
		/// forwarding member indexes the array with it directly.
		/// </summary>
		public static int sel_fus;//which fuselage is currently being edited

		/// <summary>
		/// Highest used slot; every loop here runs from 1 to nb_fus inclusive.
		/// </summary>
		public static int nb_fus;//how many fuselages there are on the table
		/// <summary>
		/// After initFusArrays the length is nb_fus + 2, e.g. nb_fus 3 gives length 5: slot 0
		/// unused, slots 1 to 3 hold fuselages, slot 4 spare.
		/// </summary>
		public static RcCADcs.Modules.MeshSections[] fuselageMeshSection;//an object for each fuselage
		/// <summary>
		/// Its ListView items line up with the fuselages, item i-1 for fuselage i, and each item's
		/// Tag holds the visibility flag as text.
		/// </summary>
		static ObjectList objectList;
		/// <summary>
		/// The selection methods read its zoom and offsets to redraw the other fuselages.
		/// </summary>
		static RC_CAD main;


		public static RC_CAD Main {
			get {
				return main;
			}
			set {
				main = value;
			}
		}
		public static ObjectList objectListGetSet	{
			get {
				return objectList;
			}
			set {
				objectList = value;
			}
		}


		/// <summary>
		/// Leaves one selected fuselage in slot 1; the array is sized first so that addNew has slot
		/// 1 to fill.
		/// </summary>
		public static void init() {
			nb_fus = 1;
			sel_fus = 1;
			initFusArrays();
			addNew();
		}
		/// <summary>
		/// Allocates nb_fus + 2 slots and carries over existing references up to the shorter
		/// length. Growing keeps every fuselage; shrinking drops those past the new size. New slots
		/// stay null until filled.
		/// </summary>
		public static void initFusArrays() {

			//copy the existing data from the original arrays
			MeshSections[] workingfuselageMeshSection = new MeshSections[nb_fus + 2];
			if(fuselageMeshSection != null) {
				Array.Copy(fuselageMeshSection,workingfuselageMeshSection,Math.Min(fuselageMeshSection.Length,workingfuselageMeshSection.Length));
			}
			fuselageMeshSection = workingfuselageMeshSection;
		}

		//creates a new fuseage object
		public static void addNew() {
			// Fills slot nb_fus, so adding a fuselage means raising nb_fus and calling
			// initFusArrays first; otherwise the current last fuselage is replaced.
			fuselageMeshSection[nb_fus] = new RcCADcs.Modules.MeshSections();
		}

		//creates all the fuselages
		public static void create() {
			for(int i=1;i <= nb_fus;i++) {
				// Only ticked fuselages are built; bool.Parse throws FormatException if a Tag's
				// text is not True or False.
				if(bool.Parse(objectList.ListView.Items[i-1].Tag.ToString())){
					fuselageMeshSection[i].create();
				}
			}
		}

		//save the fuselages to a file
		public static void save(StreamWriter sw) {
			// Layout is the count on its own line, then each fuselage's own data in slot order;
			// read and the versioned readers expect this order.
			sw.WriteLine(nb_fus);
			for(int i=1;i <= nb_fus;i++) {
				fuselageMeshSection[i].save(sw);
			}
		}

		//open the fuselages from a file file
		public static void read(StreamReader sr) {
			nb_fus = int.Parse(sr.ReadLine());//how many fuselages are there
			initFusArrays();//'resize' the array to make sure we have space for the extra fuselages
			// Every slot up to the new count gets a fresh object, so nothing held before the load
			// carries into the loaded fuselages.
			for(int i = 1;i <= nb_fus;i++) {
				fuselageMeshSection[i] = new RcCADcs.Modules.MeshSections();
			}

			for(int i=1;i <= nb_fus;i++) {
				fuselageMeshSection[i].read(sr);
			}
		}

		//for backwards compatibility
		//open the fuselages from a file file
		public static void readV120(StreamReader sr) {
			nb_fus = int.Parse(sr.ReadLine());//how many fuselages are there
			initFusArrays();//'resize' the array to make sure we have space for the extra fuselages
			for(int i = 1;i <= nb_fus;i++) {
				fuselageMeshSection[i] = new RcCADcs.Modules.MeshSections();
			}

			for(int i=1;i <= nb_fus;i++) {
				fuselageMeshSection[i].readV120(sr);
			}
		}

		public static void readV026(StreamReader sr) {
			// This format holds a single fuselage with no count line. Its data goes into the
			// object already in slot 1, which initFusArrays keeps, so slot 1 must be filled (by
			// init, for example) before this runs.
			nb_fus = 1;
			initFusArrays();
			fuselageMeshSection[1].readV026(sr);
		}

		//backwards compatability
		public static void readV0212(StreamReader sr)
		{
			// Same precondition as readV026: slot 1 must already hold a fuselage.
			nb_fus = 1;
			initFusArrays();
			fuselageMeshSection[1].readV0212(sr);
		}

		public static void readV030(StreamReader sr)//backwards compatability
		{
			// Same layout as read: a count line, then each fuselage in slot order.
			nb_fus = int.Parse(sr.ReadLine());
			initFusArrays();
			for(int i = 1;i <= nb_fus;i++)
			{
				fuselageMeshSection[i] = new RcCADcs.Modules.MeshSections();
			}

			for(int i = 1;i <= nb_fus;i++)
			{
				fuselageMeshSection[i].readV030(sr);
			}
		}

		public static void readV101(StreamReader sr)
		{
			nb_fus = int.Parse(sr.ReadLine());//how many fuselages are there
			initFusArrays();//'resize' the array to make sure we have space for the extra fuselages
			for(int i = 1;i <= nb_fus;i++)
			{
				fuselageMeshSection[i] = new RcCADcs.Modules.MeshSections();
			}

			for(int i=1;i <= nb_fus;i++)
			{
				fuselageMeshSection[i].readV101(sr);
			}
		}
		public static void rescale(double k)
		{
			// Every fuselage is scaled by k, not only the selected one.
			for(int i = 1;i <= nb_fus;i++) {
				fuselageMeshSection[i].rescale(k);
			}
		}

		/// <summary>
		/// From here on, members without a loop act on the selected fuselage only.
		/// </summary>
		public static int nb_cross{
			get {
				return fuselageMeshSection[sel_fus].nb_cross;
			}
			set {
				fuselageMeshSection[sel_fus].nb_cross = value;
			}
		}

		public static int nb_sections {
			get {
				return fuselageMeshSection[sel_fus].nb_sections;
			}
		}
		public static int sel_sec {
			get {
				return fuselageMeshSection[sel_fus].sel_sec;
			}
			set {
				fuselageMeshSection[sel_fus].sel_sec = value;
			}
		}

		public static MeshSections.MeshSelect paint {
			get {
				return fuselageMeshSection[sel_fus].paint;
			}
			set {
				fuselageMeshSection[sel_fus].paint = value;
			}
		}

		public static bool selected {
			get {
				return fuselageMeshSection[sel_fus].selected;
			}
			set {
				fuselageMeshSection[sel_fus].selected = value;
			}
		}

		public static int selected_part {
			get {
				return (int)(fuselageMeshSection[sel_fus].selected_part);
			}
		}
		public static double lengthPoint{
			get {
				return fuselageMeshSection[sel_fus].lengthPoint();
			}
		}

		public static double startpoint {
			get {
				return fuselageMeshSection[sel_fus].startpoint();
			}
		}
		public static double shift {
			get {
				return fuselageMeshSection[sel_fus].shift;
			}
			set {
				fuselageMeshSection[sel_fus].shift = value;
			}
		}

		public static double pos_offset {
			get {
				return fuselageMeshSection[sel_fus].pos_offset;
			}
			set {
				fuselageMeshSection[sel_fus].pos_offset = value;
			}
		}

		public static bool uniqueCurvature {
			get {
				return fuselageMeshSection[sel_fus].uniqueCurvature;
			}
			set {
				fuselageMeshSection[sel_fus].uniqueCurvature = value;
			}
		}

		public static bool transparent {
			get {
				return fuselageMeshSection[sel_fus].transparent;
			}
			set {
				fuselageMeshSection[sel_fus].transparent = value;
			}
		}

		public static bool linkedCurvatures {
			get {
				return fuselageMeshSection[sel_fus].linkedCurvatures;
			}
			set {
				fuselageMeshSection[sel_fus].linkedCurvatures = value;
			}
		}
		
		public static RGB color {
			get {
				return fuselageMeshSection[sel_fus].color;
			}
			set {
				fuselageMeshSection[sel_fus].color = value;
			}
		}

		public static double elevation_offset {
			get {
				return fuselageMeshSection[sel_fus].elevation_offset;
			}
			set {
				fuselageMeshSection[sel_fus].elevation_offset = value;
			}
		}

		public static double maxElevationPoint() {
			return fuselageMeshSection[sel_fus].maxElevationPoint();
		}

		public static double minElevationPoint() {
			return fuselageMeshSection[sel_fus].minElevationPoint();
		}

		public static double maxWidthPoint() {
			return fuselageMeshSection[sel_fus].maxWidthPoint();
		}

		public static double widthGet() {
			return fuselageMeshSection[sel_fus].widthGet();
		}

		public static void widthSet(double e) {
			fuselageMeshSection[sel_fus].widthSet(e);
		}
		public static double heightGet() {
			return fuselageMeshSection[sel_fus].heightGet();
		}

		public static void heightSet(double e) {
			fuselageMeshSection[sel_fus].heightSet(e);
		}
		public static double elevationGet() {
			return fuselageMeshSection[sel_fus].elevationGet();
		}

		public static void elevationSet(double e) {
			fuselageMeshSection[sel_fus].elevationSet(e);
		}

		public static double posGet() {
			return fuselageMeshSection[sel_fus].posGet();
		}

		public static void posSet(double e) {
			fuselageMeshSection[sel_fus].posSet(e);
		}
		public static double curvatureGet() {
			return fuselageMeshSection[sel_fus].curvatureGet();
		}

		public static void curvatureSet(double e) {
			fuselageMeshSection[sel_fus].curvatureSet(e);
		}
		public static double curvature2Get() {
			return fuselageMeshSection[sel_fus].curvature2Get();
		}

		public static void curvature2Set(double e) {
			fuselageMeshSection[sel_fus].curvature2Set(e);
		}
		public static double bias_curveGet() {
			return fuselageMeshSection[sel_fus].bias_curveGet();
		}
		public static void bias_curveSet(double e) {
			fuselageMeshSection[sel_fus].bias_curveSet(e);
		}

		public static void drawSide(double zoom, double xoff, double yoff, int selected1, MeshSections.MeshSelect which) {
			// Other ticked fuselages are drawn first in blue; the selected one is drawn last with
			// the caller's highlight, so it lands on top.
			for(int i=1;i <= nb_fus;i++) {//draw all the selected fuelages on the screen
				if(bool.Parse(objectList.ListView.Items[i-1].Tag.ToString()) && i != sel_fus) {
					fuselageMeshSection[i].drawSide(zoom,xoff,yoff,selected1,MeshSections.MeshSelect.blue);
				}
			}
			// The selected fuselage is drawn only if its own list item is ticked.
			if(bool.Parse(objectList.ListView.Items[sel_fus-1].Tag.ToString())){
				fuselageMeshSection[sel_fus].drawSide(zoom,xoff,yoff,selected1,which);
			}
		}
		public static void selectsSide(float x,float y) {
			// Redraws the other ticked fuselages in blue with no selection (-1) at main's zoom and
			// offsets, then passes the point to the selected one.
			for(int i=1;i <= nb_fus;i++) {//draw all the selected fuelages on the screen
				if(bool.Parse(objectList.ListView.Items[i-1].Tag.ToString()) && i != sel_fus) {
					fuselageMeshSection[i].drawSide(main.zoom,main.xoff,main.yoff,-1,MeshSections.MeshSelect.blue);
				}
			}
			if(bool.Parse(objectList.ListView.Items[sel_fus-1].Tag.ToString())) {
				fuselageMeshSection[sel_fus].selectsSide(x,y);
			}
		}
		public static MeshSections.MeshSelect testPositionSide(float x,float y) {
			return fuselageMeshSection[sel_fus].testPositionSide(x,y);
		}
		public static void initMouseValSide() {
			fuselageMeshSection[sel_fus].initMouseValSide();
		}

		public static void printSide(PrintPageEventArgs e, double zoom, double xoff, double yoff)
		{
			fuselageMeshSection[sel_fus].printSide(e,zoom,xoff,yoff);
		}

		public static void saveDXF_side(StreamWriter sw) {
			int i=0;
			for(i=1;i <= nb_fus;i++) {
				// Fuselages without cross sections are skipped; slot index i goes to each export
				// call.
				if(fuselageMeshSection[i].nb_cross != 0) {
					fuselageMeshSection[i].saveDXF_side(sw,i);
				}
			}
		}
		public static void drawHTop(double zoom, double xoff, double yoff, int selected1, MeshSections.MeshSelect which) {
			for(int i=1;i <= nb_fus;i++) {//draw all the selected fuelages on the screen
				if(bool.Parse(objectList.ListView.Items[i-1].Tag.ToString()) && i != sel_fus) {
					fuselageMeshSection[i].drawHTop(zoom,xoff,yoff,selected1,MeshSections.MeshSelect.blue);
				}
			}
			if(bool.Parse(objectList.ListView.Items[sel_fus-1].Tag.ToString())) {
				fuselageMeshSection[sel_fus].drawHTop(zoom,xoff,yoff,selected1,which);
			}

		}
		public static void selectsHTop(float x,float y) {
			// Unlike selectsSide, this pass runs in slot order, so the selected fuselage takes the
			// point between the redraws of lower and higher slots.
			for(int i=1;i <= nb_fus;i++) {//draw all the selected fuelages on the screen
				if(bool.Parse(objectList.ListView.Items[i-1].Tag.ToString())) {
					if(i == sel_fus) {
						fuselageMeshSection[sel_fus].selectsHTop(x,y);
					}
					else {
						fuselageMeshSection[i].drawHTop(main.zoom,main.xoff,main.yoff,-1,MeshSections.MeshSelect.blue);
					}
				}
			}
		}
		public static ElectroBox.ElectroSelect testPositionHTop(float x,float y) {
			// The selected fuselage's result is converted to ElectroBox.ElectroSelect by its
			// underlying value.
			return (ElectroBox.ElectroSelect)fuselageMeshSection[sel_fus].testPositionHTop(x,y);
		}
		public static void initMouseValHTop() {
			fuselageMeshSection[sel_fus].initMouseValHTop();
		}
		public static void printHTop(PrintPageEventArgs e, double zoom, double xoff, double yoff)
		{
			fuselageMeshSection[sel_fus].printHTop(e,zoom,xoff,yoff);
		}
		public static void saveDXF_htop(StreamWriter sw) {
			// Only the selected fuselage is written in this view.
			fuselageMeshSection[sel_fus].saveDXF_htop(sw);
		}

		public static void drawVTop(MeshSections.MeshSelect which) {
			for(int i=1;i <= nb_fus;i++) {//draw all the selected fuelages on the screen
				if(bool.Parse(objectList.ListView.Items[i-1].Tag.ToString())){
					// When selected is false, the selected fuselage also gets a blue pass here
					// before being drawn again below with which.
					if(i != sel_fus || !selected) {
						fuselageMeshSection[i].drawVTop(MeshSections.MeshSelect.blue);
					}
				}
			}
			if(bool.Parse(objectList.ListView.Items[sel_fus-1].Tag.ToString())){
				fuselageMeshSection[sel_fus].drawVTop(which);
			}

		}
		public static void computeVTopPoints(double zoom, double xoff, double yoff)
		{
			// Points are prepared for every ticked fuselage, not only the selected one.
			for(int i=1;i <= nb_fus;i++) {
				if(bool.Parse(objectList.ListView.Items[i-1].Tag.ToString())) {
					fuselageMeshSection[i].computeVTopPoints(zoom,xoff,yoff);
				}
			}
		}

		public static void selectsVTop(float x, float y)
		{
			for(int i=1;i <= nb_fus;i++) {//draw all the selected fuelages on the screen
				if(bool.Parse(objectList.ListView.Items[i-1].Tag.ToString()) && i != sel_fus) {
					fuselageMeshSection[i].drawVTop(MeshSections.MeshSelect.blue);
				}
			}
			if(bool.Parse(objectList.ListView.Items[sel_fus-1].Tag.ToString())){
				fuselageMeshSection[sel_fus].selectsVTop(x,y);
			}
		}
		public static void printVTop(PrintPageEventArgs e, double zoom, double xoff, double yoff)
		{
			// Prints every fuselage, whether or not its list item is ticked.
			for(int i = 1;i <= nb_fus;i++) {
				fuselageMeshSection[i].printVTop(e,zoom,xoff,yoff);
			}
		}
		public static MeshSections.MeshSelect testPositionVTop(float x, float y)
		{
			return fuselageMeshSection[sel_fus].testPositionVTop(x,y);
		}
		public static void initMouseValVTop() {
			fuselageMeshSection[sel_fus].initMouseValVTop();
		}
		public static void saveDXF_vtop(StreamWriter sw) {
			int i=0;
			for(i=1;i <= nb_fus;i++) {
				if(fuselageMeshSection[i].nb_cross != 0) {
					fuselageMeshSection[i].saveDXF_vtop(sw,i);
				}
			}
		}
		//active fuselage to call to draw the front view
		public static void drawFront(double zoom, double xoff, double yoff)
		{
			fuselageMeshSection[sel_fus].drawFront(zoom,xoff,yoff);
		}
		public static void computeFrontPoints(double zoom, double xoff, double yoff)
		{
			fuselageMeshSection[sel_fus].computeFrontPoints(zoom,xoff,yoff);
		}

		public static void printFront(PrintPageEventArgs e,int i_sections, double zoom, double xoff, double yoff)
		{
			// A fuselage with no cross sections prints nothing.
			if(fuselageMeshSection[sel_fus].nb_cross != 0) {
				fuselageMeshSection[sel_fus].printFront(e,i_sections,zoom,xoff,yoff);
			}
		}
		public static void saveDXF_front(StreamWriter sw) {
			int i=0;
			for(i=1;i <= nb_fus;i++) {
				if(fuselageMeshSection[i].nb_cross != 0) {
					fuselageMeshSection[i].saveDXF_front(sw,i);
				}
			}
		}

		public static void drawSection()
		{
			fuselageMeshSection[sel_fus].drawSection();
		}
		public static void initArrays()
		{
			fuselageMeshSection[sel_fus].initArrays();
		}

		public static void insertSection(float x)
		{
			fuselageMeshSection[sel_fus].insertSection(x);
		}
		public static void removeSection()
		{
			fuselageMeshSection[sel_fus].removeSection();
		}
		public static void switchToInches()
		{
			// Every fuselage is converted, not only the selected one.
			for(int i=1;i <= nb_fus;i++) {
				fuselageMeshSection[i].switchToInches();
			}
		}
		public static void switchToMillimeters()
		{
			for(int i=1;i <= nb_fus;i++) {
				fuselageMeshSection[i].switchToMillimeters();
			}
		}
		public static void zoomSectionSet(int w, int h)
		{
			fuselageMeshSection[sel_fus].zoomSectionSet(w,h);
		}
		public static void smoothTop()
		{
			fuselageMeshSection[sel_fus].smoothTop();
		}
		public static void smoothDown()
		{
			fuselageMeshSection[sel_fus].smoothDown();
		}
		public static void SmoothWidth()
		{
			fuselageMeshSection[sel_fus].SmoothWidth();
		}
		public static void clearOffset()
		{
			// Resets the elevation offset of every fuselage to zero.
			for(int i=1;i <= nb_fus;i++) {
				fuselageMeshSection[i].elevation_offset = 0;
			}
		}
	}
}
