/*
 * Edits the plane's parts from the form's controls: the wing, stabilizer, fuselage, rudder and the
 * electronic boxes. Each input handler parses its control and writes the value into the part model
 * (MainWing, Plane.Stab, Fuselage, Plane.Rudder, or Plane.electro at Equipment.sel_servo), then
 * redraws through refreshDrawingArea. The update...Interface methods work the other way, copying
 * model values back into the controls, and Formatter decides how numbers are shown. Wing and
 * stabilizer spans are typed as a full span but stored as half the span less the shift, so a span
 * edit is applied only while the shift box also holds a number. Fuselage and servo edits act on
 * the current selection (sel_fus, sel_sec, sel_servo), so a selection must change before its
 * fields are refreshed.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using RcCADcs.Modules;


namespace RcCADcs
{
    public partial class RC_CAD : System.Windows.Forms.Form
    {
        /// <summary>
        /// Each wing KeyUp handler parses the text box straight into the wing model and redraws, so
        /// every keystroke is applied at once. Text that is not a number yet, such as "-" or an
        /// empty box, leaves the model unchanged.
        /// </summary>
        private void PosEText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            // TryParse uses the current culture, so the decimal separator typed must match it.
            if (double.TryParse(PosEText.Text, out val))
                MainWing.setPos2(val);
            refreshDrawingArea();
        }

        /// <summary>
        /// Works like the other end's position handler and redraws whether or not the text parsed.
        /// </summary>
        private void PosBText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (double.TryParse(PosBText.Text, out val))
                MainWing.setPos1(val);
            refreshDrawingArea();
        }

        private void SpanText_KeyUp(object sender, KeyEventArgs e)
        {
            double span, shift;
            // Both boxes must parse because the model keeps half the span less the shift. A span
            // of 100 with a shift of 5 stores 45, and 2 × (45 + 5) gives back 100.
            if (double.TryParse(SpanText.Text, out span) && double.TryParse(ShiftText.Text, out shift))
                MainWing.setSpan((span / 2) - shift);
            refreshDrawingArea();

        }
        

        private void ThicknessEText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (double.TryParse(ThicknessEText.Text, out val))
                MainWing.setThickness2(val);
            refreshDrawingArea();

        }

        private void ShiftText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (double.TryParse(ShiftText.Text, out val))
            {
                // Unlike the other wing handlers, this one redraws only after a valid number. It
                // then calls updateWingInterface because the stored span is measured relative to
                // the shift.
                MainWing.setShift(val); refreshDrawingArea();
                updateWingInterface();
            }
        }



        private void ElevationEText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (double.TryParse(ElevationEText.Text, out val))
                MainWing.setElevation2(val);
            refreshDrawingArea();
        }

        
        private void ElevationBText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (double.TryParse(ElevationBText.Text, out val))
                MainWing.setElevation1(val);
            refreshDrawingArea();

        }

        private void ThicknessBText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (double.TryParse(ThicknessBText.Text, out val))
                MainWing.setThickness1(val);
            refreshDrawingArea();
        }

        /// <summary>
        /// In inch units the value is shown with two decimals and no forced leading digit, so
        /// 3.14159 gives "3.14" and 0.5 gives ".50". Any other unit uses the default ToString.
        /// </summary>
        public string Formatter(double x)
        {
            string ret=null;
            if (prefs.units == Prefs.unitType.inches)
            {
                ret = String.Format("{0:###.00}", x);
            }
            else
            {
                ret = x.ToString();
            }
            return (ret);
        }
        /*
         * Stab
         * */
        
        void updateStabInterface()
        {
            // Thickness goes through plain ToString, so unlike the other stabilizer fields it is
            // not rounded to two decimals in inches.
            LengthEStabText.Text = Formatter(Plane.Stab.length2);
            LengthBStabText.Text = Formatter(Plane.Stab.length1);
            ElevationEStabText.Text = Formatter(Plane.Stab.elevation2);
            ElevationBStabText.Text = Formatter(Plane.Stab.elevation1);
            PosEStabText.Text = Formatter(Plane.Stab.pos2);
            PosBStabText.Text = Formatter(Plane.Stab.pos1);
            ThicknessBStabText.Text = Plane.Stab.thickness1.ToString();
            ThicknessEStabText.Text = Plane.Stab.thickness2.ToString();
            // The total span is rebuilt from the stored half span plus the shift: a half span of
            // 45 with a shift of 5 shows 100.
            SpanStabText.Text = Formatter((2 * (Plane.Stab.span + Plane.Stab.shift)));
            ShiftStabText.Text = Formatter(Plane.Stab.shift);
        }

        /// <summary>
        /// A new shift leaves the stored half span as it is, so the total shown changes with it.
        /// With a half span of 45, raising the shift from 5 to 10 makes the box read 110.
        /// </summary>
        void ShiftStabText_KeyUp(object sender, KeyEventArgs e)
        {
            double val3;
            if (Double.TryParse(ShiftStabText.Text, out val3))
            {
                Plane.Stab.shift = double.Parse(ShiftStabText.Text);
                refreshDrawingArea();
                // The total span shown counts the shift.
                updateStabInterface();
            }
        }

        void SpanStabText_KeyUp(object sender, KeyEventArgs e)
        {
            double val, val2;
            if (Double.TryParse(SpanStabText.Text, out val) && Double.TryParse(ShiftStabText.Text, out val2))
            {
                // This is the inverse of the sum in updateStabInterface: a text of 100 with a
                // shift of 5 stores 45. The interface is not refreshed here, so the box keeps
                // exactly what the user typed.
                Plane.Stab.span = (double.Parse(SpanStabText.Text) / 2) - double.Parse(ShiftStabText.Text);
                refreshDrawingArea();
            }
        }

        /// <summary>
        /// The remaining stabilizer handlers each copy one box into one field and redraw only when
        /// the text parses. Otherwise the model and the view stay as they were.
        /// </summary>
        void ThicknessEStabText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(ThicknessEStabText.Text, out val))
            {
                Plane.Stab.thickness2 = double.Parse(ThicknessEStabText.Text); refreshDrawingArea();
            }
        }

        void ThicknessBStabText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(ThicknessBStabText.Text, out val))
            {
                Plane.Stab.thickness1 = double.Parse(ThicknessBStabText.Text); refreshDrawingArea();
            }
        }
        void ElevationEStabText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(ElevationEStabText.Text, out val))
            {
                Plane.Stab.elevation2 = double.Parse(ElevationEStabText.Text); refreshDrawingArea();
            }
        }
        void ElevationBStabText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(ElevationBStabText.Text, out val))
            {
                Plane.Stab.elevation1 = double.Parse(ElevationBStabText.Text); refreshDrawingArea();
            }
        }

        
        void PosBStabText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(PosBStabText.Text, out val))
            {
                Plane.Stab.pos1 = double.Parse(PosBStabText.Text); refreshDrawingArea();
            }
        }

        void PosEStabText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(PosEStabText.Text, out val))
            {
                Plane.Stab.pos2 = double.Parse(PosEStabText.Text); refreshDrawingArea();
            }
        }

        void LengthEStabText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(LengthEStabText.Text, out val))
            {
                Plane.Stab.length2 = double.Parse(LengthEStabText.Text); refreshDrawingArea();
            }
        }

        void LengthBStabText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(LengthBStabText.Text, out val))
            {
                Plane.Stab.length1 = double.Parse(LengthBStabText.Text); refreshDrawingArea();
            }
        }

        //Fuselage
        public void updateFuselageInterface()
        {
            //Enable TextBox
            foreach (Control c in this.Controls)
            {
                // Re-enables the text boxes that IndexFusScrollChange disables when a fuselage has
                // no cross sections. Only the form's direct children are visited, and only
                // controls whose exact type is TextBox.
                if (c.GetType()== typeof(TextBox))
                    c.Enabled = true;
            }
            
            // Curvatures and bias are kept as fractions and shown on the sliders as truncated
            // hundredths, so 0.456 becomes 45. The product must fall inside each slider's range,
            // because assigning a Value outside Minimum..Maximum throws.
            CurvatureSlider.Value = (int)(Fuselage.curvatureGet() * 100);
            Curvature2Slider.Value = (int)(Fuselage.curvature2Get() * 100);
            BiasSlider.Value = (int)(Fuselage.bias_curveGet() * 100);
            WidthFuselageText.Text = Formatter(Fuselage.widthGet());
            HeightFuselageText.Text = Formatter(Fuselage.heightGet());
            ElevationFuselageText.Text = Formatter(Fuselage.elevationGet());
            PosFuselageText.Text = Formatter(Fuselage.posGet());
            NbCrossFuselageText.Text = Fuselage.nb_cross.ToString();


            ElevOffsetText.Text = Formatter(Fuselage.elevation_offset);
            // A scroll bar can only be dragged up to Maximum − LargeChange + 1, so adding
            // LargeChange − 1 makes the count itself reachable. With 20 sections and a LargeChange
            // of 10, Maximum is 29 and the top value is 20.
            FuselageScroll.Maximum = Fuselage.nb_sections + FuselageScroll.LargeChange - 1;
            FuselageSectionLabel.Text = Fuselage.sel_sec.ToString();
            // Setting Value raises ValueChanged, which reaches FuselageScrollChange. Since sel_sec
            // already equals the new value there, no second refresh starts.
            FuselageScroll.Value = Fuselage.sel_sec;
            IndexFusScroll.Maximum = Fuselage.nb_fus + IndexFusScroll.LargeChange - 1; 
            IndexFusScroll.Value = Fuselage.sel_fus;

            // pos_offset is read with sel_sec forced to 1 and then restored, matching how
            // PosOffsetText_KeyUp writes it. The box therefore shows the section-1 value whichever
            // section is selected.
            int index = Fuselage.sel_sec;
            Fuselage.sel_sec = 1;
            PosOffsetText.Text = Formatter(Fuselage.pos_offset);
            Fuselage.sel_sec = index;

            ShiftOffsetText.Text = Formatter(Fuselage.shift);
            UniqueCurvatureCheck.Checked = Fuselage.uniqueCurvature;
            TransparentCheck.Checked = Fuselage.transparent;
            LinkedCurvaturesCheck.Checked = Fuselage.linkedCurvatures;
            Fuselage.drawSection();

        }
        private void UniqueCurvatureCheck_CheckStateChanged(object sender, EventArgs e)
        {
            // Only the flag is stored; no redraw is requested here, unlike the transparency box.
            Fuselage.uniqueCurvature = UniqueCurvatureCheck.Checked;
        }

        private void TransparentCheck_CheckStateChanged(object sender, EventArgs e)
        {
            Fuselage.transparent = TransparentCheck.Checked;
            // Transparency re-renders the plane through Rendering.renderPlane(true) rather than
            // only calling refreshDrawingArea.
            Rendering.renderPlane(true);
        }


        /// <summary>
        /// The fuselage size and placement boxes write through the setter methods and redraw even
        /// when the text does not parse.
        /// </summary>
        private void WidthFuselageText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(WidthFuselageText.Text, out val))
                Fuselage.widthSet(val);
            refreshDrawingArea();
        }

        private void HeightFuselageText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(HeightFuselageText.Text, out val))
                Fuselage.heightSet(val);
            refreshDrawingArea();
        }

        private void ElevationFuselageText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(ElevationFuselageText.Text, out val))
                Fuselage.elevationSet(val);
            refreshDrawingArea();
        }
        private void PosFuselageText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(PosFuselageText.Text, out val))
                Fuselage.posSet(val);
            refreshDrawingArea();
        }

        /// <summary>
        /// Both ValueChanged and Scroll come here. The equality test in FuselageScrollChange makes
        /// the second notification for the same value do nothing beyond resetting the zoom.
        /// </summary>
        private void FuselageScroll_ValueChanged(object sender, EventArgs e)
        {
            FuselageScrollChange(FuselageScroll.Value);
        }

        private void FuselageScroll_Scroll(object sender, ScrollEventArgs e)
        {
            FuselageScrollChange(e.NewValue);
        }

        private void FuselageScrollChange(int newScrollValue)
        {
            // The section zoom is recomputed from the drawing area's size on every call, even when
            // the section stays the same.
            Fuselage.zoomSectionSet(DrawSectionArea.Width, DrawSectionArea.Height);
            if (Fuselage.sel_sec != newScrollValue)
            {
                Fuselage.sel_sec = newScrollValue;
                // sel_sec is assigned before updateFuselageInterface so the fields are read for
                // the newly selected section.
                updateFuselageInterface();
                refreshDrawingArea();
                // The Side and htop modes also get a direct draw with -1 and the selected section
                // cast to MeshSections.MeshSelect. Other modes rely on refreshDrawingArea alone.
                if (mode == Modes.Side)
                    Fuselage.drawSide(zoom, xoff, yoff, -1, (MeshSections.MeshSelect)Fuselage.sel_sec);

                if (mode == Modes.htop)
                    Fuselage.drawHTop(zoom, xoff, yoff, -1, (MeshSections.MeshSelect)Fuselage.sel_sec);
                FuselageSectionLabel.Text = Fuselage.sel_sec.ToString();

            }
        }

        private void NbCrossFuselageText_TextChanged(object sender, EventArgs e)
        {
            int textvalue;
            // Only whole numbers from 0 to 100 are accepted. initArrays rebuilds the arrays for
            // the new count before updateFuselageInterface reads them again.
            if (Int32.TryParse(NbCrossFuselageText.Text, out textvalue) && (textvalue >= 0) & (textvalue <= 100))
            {
                Fuselage.nb_cross = textvalue;
                Fuselage.initArrays();
                updateFuselageInterface();
                refreshDrawingArea();
            }
        }

        /// <summary>
        /// Only user scrolling reaches IndexFusScrollChange. The plus and minus buttons set Value
        /// and the label themselves.
        /// </summary>
        private void IndexFusScroll_Scroll(object sender, ScrollEventArgs e)
        {
            IndexFusScrollChange(e.NewValue);
        }

        private void IndexFusScrollChange(int newScrollValue)
        {
            // The selection and the label change before the cross-section check, so a fuselage
            // with none is still selected.
            Fuselage.sel_fus = newScrollValue;
            IdFusLabel.Text = newScrollValue.ToString();
            if (Fuselage.nb_cross != 0)
            {
                updateFuselageInterface();
                Fuselage.zoomSectionSet(DrawSectionArea.Width, DrawSectionArea.Height);
                refreshDrawingArea();
            }
            else
            {
                // The count is shown first: its TextChanged refreshes the fields, which enables
                // the text boxes again.
                NbCrossFuselageText.Text = "0";
                // With no cross sections there is nothing to edit, so every direct TextBox is
                // disabled except the count box. Typing a valid count there runs
                // updateFuselageInterface, which enables the boxes again.
                foreach (Control c in this.Controls)
                {
                    if (c.GetType() == typeof(TextBox))
                        c.Enabled = false;
                }
                NbCrossFuselageText.Enabled = true;
            }
        }

        private void IndexFusPlusButton_MouseDown(object sender, MouseEventArgs e)
        {
            // The add goes ahead when a key computed from the stored serial equals Major + Minor +
            // Revision of the running assembly and prefs.DSDD is set. It also goes ahead whenever
            // fewer than two fuselages exist; otherwise demoMessage is shown.
            int cle = prefs.ComputeIt(prefs.GetSerial());
            bool dsdd = prefs.DSDD;
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            // ctrlkey_tab is set only while this handler runs and only when Control is held. It is
            // cleared at the end on both paths.
            if (Control.ModifierKeys == Keys.Control) { ctrlkey_tab = true; }

            if (((cle == version.Major + version.Minor + version.Revision) && (dsdd != false)) || (Fuselage.nb_fus < 2))
            {

                // From 0 or 1 the count jumps straight to 2. Above that it grows by one while
                // prefs.DSDD is set, so 3 becomes 4.
                if (Fuselage.nb_fus < 2) Fuselage.nb_fus = 2;
                else Fuselage.nb_fus += (prefs.DSDD ? 1 : 0);

                // The arrays are resized before addNew fills the new entry. The last fuselage,
                // whose index equals nb_fus, is then selected.
                Fuselage.initFusArrays();

                Fuselage.addNew();
                objectList.update();
                Fuselage.sel_fus = Fuselage.nb_fus;
                Fuselage.zoomSectionSet(DrawSectionArea.Width, DrawSectionArea.Height);
                refreshDrawingArea();

                IndexFusScroll.Maximum = Fuselage.nb_fus + IndexFusScroll.LargeChange - 1;
                IndexFusScroll.Value = Fuselage.nb_fus;
                IdFusLabel.Text = IndexFusScroll.Value.ToString();
            }
            else demoMessage.ShowDialog();

            ctrlkey_tab = false;
        }

        private void IndexFusMinusButton_Click(object sender, EventArgs e)
        {
            // A No answer, or only a single remaining fuselage, leaves everything unchanged.
            if (MessageBox.Show("This will destroy the last created fuselage." + '\r' + "Do you want to proceed ?", "Answer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                if (Fuselage.nb_fus > 1)
                {
                    // The last fuselage is dropped by shrinking the count and rebuilding the
                    // arrays, and the new last one is selected.
                    Fuselage.nb_fus--;
                    objectList.update();
                    Fuselage.initFusArrays();
                    Fuselage.sel_fus = Fuselage.nb_fus;
                    refreshDrawingArea();

                    IndexFusScroll.Maximum = Fuselage.nb_fus + IndexFusScroll.LargeChange - 1;
                    IndexFusScroll.Value = Fuselage.nb_fus;
                    IdFusLabel.Text = IndexFusScroll.Value.ToString();

                }
        }

        /// <summary>
        /// The section is switched to 1 for the write, as in updateFuselageInterface. The cleanup
        /// pass of drawVTop then runs before computeVTopPoints recomputes the top-view points at
        /// the current zoom and offsets. This whole sequence runs even when the text does not
        /// parse.
        /// </summary>
        private void PosOffsetText_KeyUp(object sender, KeyEventArgs e)
        {
            int index = Fuselage.sel_sec;
            Fuselage.sel_sec = 1;
            double val;
            if (Double.TryParse(PosOffsetText.Text, out val))
                Fuselage.pos_offset = val;
            Fuselage.sel_sec = index;
            Fuselage.drawVTop(MeshSections.MeshSelect.cleanup);
            Fuselage.computeVTopPoints(zoom, xoff, yoff);
            refreshDrawingArea();
        }

        /// <summary>
        /// Uses the same cleanup, recompute and redraw sequence as the position offset, without the
        /// section switch.
        /// </summary>
        private void ShiftOffsetText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(ShiftOffsetText.Text, out val))
                Fuselage.shift = val;
            Fuselage.drawVTop(MeshSections.MeshSelect.cleanup);
            Fuselage.computeVTopPoints(zoom, xoff, yoff);
            refreshDrawingArea();
        }



        private void Curvature2Slider_Scroll(object sender, EventArgs e)
        {
            // With linked curvatures, moving either slider copies its value into the other slider
            // and into the other curvature, so the two stay equal. The position is divided by 100,
            // so 45 becomes 0.45.
            if (LinkedCurvaturesCheck.Checked == true)
            {
                Fuselage.curvatureSet(((float)Curvature2Slider.Value) / 100.0f);
                CurvatureSlider.Value = Curvature2Slider.Value;
            }
            Fuselage.curvature2Set(((float)Curvature2Slider.Value) / 100.0f);
            Fuselage.drawSection();
            refreshDrawingArea();
        }

        private void CurvatureSlider_Scroll(object sender, EventArgs e)
        {
            // Mirrors the second curvature's handler with the roles swapped.
            if (LinkedCurvaturesCheck.Checked == true)
            {
                Fuselage.curvature2Set(((float)CurvatureSlider.Value) / 100.0f);
                Curvature2Slider.Value = CurvatureSlider.Value;
            }
            Fuselage.curvatureSet(((float)CurvatureSlider.Value) / 100.0f);
            Fuselage.drawSection();
            refreshDrawingArea();

        }

        private void BiasSlider_Scroll(object sender, EventArgs e)
        {
            // Bias uses the same hundredths scale and redraws the section before the main area.
            Fuselage.bias_curveSet(((float)BiasSlider.Value) / 100.0f);
            Fuselage.drawSection();
            refreshDrawingArea();

        }

        private void SmoothTopCommand_Click(object sender, EventArgs e)
        {
            // Each smoothing command calls its fuselage method and redraws; the text boxes and
            // sliders are not refreshed afterwards.
            Fuselage.smoothTop();
            refreshDrawingArea();
        }

        private void SmoothDownCommand_Click(object sender, EventArgs e)
        {
            Fuselage.smoothDown();
            refreshDrawingArea();
        }



        private void SmoothWidthCommand_Click(object sender, EventArgs e)
        {
            Fuselage.SmoothWidth();
            refreshDrawingArea();
        }

        private void LinkedCurvaturesCheck_CheckStateChanged(object sender, EventArgs e)
        {
            // Has the same effect as assigning Checked directly to the flag.
            if (LinkedCurvaturesCheck.Checked == true) Fuselage.linkedCurvatures = true;
            else Fuselage.linkedCurvatures = false;
        }

        private void ElevOffsetText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            // The elevation offset is written directly to the field, and the area is redrawn even
            // when the text does not parse.
            if (Double.TryParse(ElevOffsetText.Text, out val))
                Fuselage.elevation_offset = val;
            refreshDrawingArea();
        }








        //Rudder
        /*
         * Rudder
         * */
        public void updateRudderInterface()
        {
            // Rudder span and shift are shown as stored, with no doubling, unlike the stabilizer
            // span. Thicknesses use plain ToString.
            LengthERudderText.Text = Formatter(Plane.Rudder.length2);
            LengthBRudderText.Text = Formatter(Plane.Rudder.length1);
            PosERudderText.Text = Formatter(Plane.Rudder.pos2);
            PosBRudderText.Text = Formatter(Plane.Rudder.pos1);
            ThicknessBRudderText.Text = Plane.Rudder.thickness1.ToString();
            ThicknessERudderText.Text = Plane.Rudder.thickness2.ToString();
            SpanRudderText.Text = Formatter(Plane.Rudder.span);
            ShiftRudderText.Text = Formatter(Plane.Rudder.shift);
            Offset1RudderText.Text = Formatter(Plane.Rudder.offset1);
            Offset2RudderText.Text = Formatter(Plane.Rudder.offset2);
        }

        /// <summary>
        /// Each rudder handler writes one field and redraws only on a valid number.
        /// </summary>
        void LengthBRudderText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(LengthBRudderText.Text, out val))
            {
                Plane.Rudder.length1 = double.Parse(LengthBRudderText.Text); refreshDrawingArea();
            }
        }

        void LengthERudderText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(LengthERudderText.Text, out val))
            {
                Plane.Rudder.length2 = double.Parse(LengthERudderText.Text); refreshDrawingArea();
            }
        }

        void PosERudderText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(PosERudderText.Text, out val))
            {
                Plane.Rudder.pos2 = double.Parse(PosERudderText.Text); refreshDrawingArea();
            }
        }

        void PosBRudderText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(PosBRudderText.Text, out val))
            {
                Plane.Rudder.pos1 = double.Parse(PosBRudderText.Text); refreshDrawingArea();
            }
        }

        void ThicknessBRudderText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(ThicknessBRudderText.Text, out val))
            {
                Plane.Rudder.thickness1 = double.Parse(ThicknessBRudderText.Text); refreshDrawingArea();
            }
        }

        void ThicknessERudderText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(ThicknessERudderText.Text, out val))
            {
                Plane.Rudder.thickness2 = double.Parse(ThicknessERudderText.Text); refreshDrawingArea();
            }
        }

        void SpanRudderText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(SpanRudderText.Text, out val))
            {
                // The rudder span is stored as typed, neither halved nor corrected for the shift.
                Plane.Rudder.span = double.Parse(SpanRudderText.Text); refreshDrawingArea();
            }
        }


        void ShiftRudderText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(ShiftRudderText.Text, out val))
            {
                // The interface is not refreshed here, because the rudder span shown does not
                // depend on the shift.
                Plane.Rudder.shift = double.Parse(ShiftRudderText.Text); 
                refreshDrawingArea();
            }
        }

        void Offset1RudderText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(Offset1RudderText.Text, out val))
            {
                Plane.Rudder.offset1 = double.Parse(Offset1RudderText.Text); refreshDrawingArea();
            }
        }

        void Offset2RudderText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(Offset2RudderText.Text, out val))
            {
                Plane.Rudder.offset2 = double.Parse(Offset2RudderText.Text); refreshDrawingArea();
            }
        }


        /*
         * Servos
         * */
        void updateServosInterface()
        {
            // Every field and option reads Plane.electro at Equipment.sel_servo, so the selection
            // must be valid before this runs. The scroll bar maximum follows the same LargeChange
            // rule as the fuselage bars.
            WidthServoText.Text = Formatter(Plane.electro[Equipment.sel_servo].width);
            HeightServoText.Text = Formatter(Plane.electro[Equipment.sel_servo].height);
            LengthServoText.Text = Formatter(Plane.electro[Equipment.sel_servo].length);
            PosServoText.Text = Formatter(Plane.electro[Equipment.sel_servo].pos);
            ShiftServoText.Text = Formatter(Plane.electro[Equipment.sel_servo].shift);
            ElevationServoText.Text = Formatter(Plane.electro[Equipment.sel_servo].elevation);
            IndexServosScroll.Maximum = Equipment.nb_servos + IndexServosScroll.LargeChange - 1; ;

            // Vertical is a regular servo or a turned other box; horizontal the other two.
            if ((Plane.electro[Equipment.sel_servo].orientation == ElectroBox.orientationType.regular) == (Plane.electro[Equipment.sel_servo].box == ElectroBox.boxType.servo))
            { HorizontalServoOption.Checked = false; VerticalServoOption.Checked = true; }

            // This test is the complement of the previous one, so exactly one of the two blocks
            // runs. A regular accumulator shows horizontal, and a turned receiver shows vertical.
            if ((Plane.electro[Equipment.sel_servo].orientation == ElectroBox.orientationType.regular) != (Plane.electro[Equipment.sel_servo].box == ElectroBox.boxType.servo))
            { HorizontalServoOption.Checked = true; VerticalServoOption.Checked = false; }


            // The radio states and combo visibility follow the box type, one of each per type.
            ServoOption.Checked = (Plane.electro[Equipment.sel_servo].box == ElectroBox.boxType.servo);
            AccuOption.Checked = (Plane.electro[Equipment.sel_servo].box == ElectroBox.boxType.accumulator);
            ReceiverOption.Checked = (Plane.electro[Equipment.sel_servo].box == ElectroBox.boxType.receiver);

            ServosCombo.Visible = (Plane.electro[Equipment.sel_servo].box == ElectroBox.boxType.servo);
            AccuCombo.Visible = (Plane.electro[Equipment.sel_servo].box == ElectroBox.boxType.accumulator);
            ReceiverCombo.Visible = (Plane.electro[Equipment.sel_servo].box == ElectroBox.boxType.receiver);
        }

        private void ReceiverOption_Click(object sender, System.EventArgs e)
        {
            if (ReceiverOption.Checked)
            {
                // Changing the box type keeps the orientation field, so the direction shown can
                // flip: a regular servo shown vertical reads horizontal once it becomes a
                // receiver.
                Plane.electro[Equipment.sel_servo].box = ElectroBox.boxType.receiver;
                updateServosInterface();
            }
        }

        private void AccuOption_Click(object sender, System.EventArgs e)
        {
            if (AccuOption.Checked)
            {
                Plane.electro[Equipment.sel_servo].box = ElectroBox.boxType.accumulator;
                updateServosInterface();
            }
        }

        private void ServoOption_Click(object sender, System.EventArgs e)
        {
            if (ServoOption.Checked)
            {
                Plane.electro[Equipment.sel_servo].box = ElectroBox.boxType.servo;
                updateServosInterface();
            }
        }

        private void VerticalServoOption_CheckedChanged(object sender, System.EventArgs e)
        {
            // This is the inverse of the display rule in updateServosInterface. When that method
            // checks a radio and this fires, the orientation written equals the one already
            // stored.
            if (VerticalServoOption.Checked)
            {
                if (Plane.electro[Equipment.sel_servo].box == ElectroBox.boxType.servo) Plane.electro[Equipment.sel_servo].orientation = ElectroBox.orientationType.regular; else Plane.electro[Equipment.sel_servo].orientation = ElectroBox.orientationType.turned; 
            }
        }

        private void HorizontalServoOption_CheckedChanged(object sender, System.EventArgs e)
        {
            if (HorizontalServoOption.Checked)
            {
                if (Plane.electro[Equipment.sel_servo].box == ElectroBox.boxType.servo) Plane.electro[Equipment.sel_servo].orientation = ElectroBox.orientationType.turned; else Plane.electro[Equipment.sel_servo].orientation = ElectroBox.orientationType.regular;
            }
        }


        void ShiftServoText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            // The servo size and position boxes write into the selected box and redraw whether or
            // not the text parsed.
            if (Double.TryParse(ShiftServoText.Text, out val))
                Plane.electro[Equipment.sel_servo].shift = val;
            refreshDrawingArea();
        }

        void PosServoText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(PosServoText.Text, out val))
                Plane.electro[Equipment.sel_servo].pos = val;
            refreshDrawingArea();
        }

        void ElevationServoText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(ElevationServoText.Text, out val))
                Plane.electro[Equipment.sel_servo].elevation = val;
            refreshDrawingArea();
        }

        void LengthServoText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(LengthServoText.Text, out val))
                Plane.electro[Equipment.sel_servo].length = val;
            refreshDrawingArea();
        }

        void HeightServoText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(HeightServoText.Text, out val))
                Plane.electro[Equipment.sel_servo].height = val;
            refreshDrawingArea();
        }

        void WidthServoText_KeyUp(object sender, KeyEventArgs e)
        {
            double val;
            if (Double.TryParse(WidthServoText.Text, out val))
                Plane.electro[Equipment.sel_servo].width = val;
            refreshDrawingArea();
        }

        private void IndexServoPlusButton_Click(object sender, EventArgs e)
        {
            // The new box takes the last index, nb_servos. The scroll bar is moved there and
            // IndexServosScrollChange is called directly, since setting Value does not raise
            // Scroll.
            Equipment.nb_servos += 1;
            Equipment.updateArrays(Equipment.nb_servos);
            IndexServosScroll.Maximum = Equipment.nb_servos + IndexServosScroll.LargeChange - 1; ;
            IndexServosScroll.Value = Equipment.nb_servos;
            IndexServosScrollChange(IndexServosScroll.Value);

            DrawArea.Update();
        }

        private void IndexServoMinusButton_Click(object sender, EventArgs e)
        {
            // At least one box always remains. sel_servo moves to the new last index before
            // updateArrays shrinks the arrays, so the selection is not left on the removed box.
            if (Equipment.nb_servos > 1)
            {
                Equipment.nb_servos -= 1;
                Equipment.sel_servo = Equipment.nb_servos;
                Equipment.updateArrays(Equipment.nb_servos);
                IndexServosScroll.Maximum = Equipment.nb_servos + IndexServosScroll.LargeChange - 1; ;
                IndexServosScroll.Value = Equipment.nb_servos;
                IndexServosScrollChange(IndexServosScroll.Value);

            }
            // Redraws even when nothing was removed.
            refreshDrawingArea();
        }

        private void IndexServosScroll_Scroll(object sender, ScrollEventArgs e)
        {
            // Only user scrolling reaches this; the plus and minus buttons call
            // IndexServosScrollChange themselves.
            IndexServosScrollChange(e.NewValue);
        }

    }
}
