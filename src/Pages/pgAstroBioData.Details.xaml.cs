/*
 * Collects one bio-data record at a time from a shared popup and shows it on this page. An add
 * button passes a RefType to openPopupCommon, or to openPopup for children. chkPopResultCommon
 * pushes the popupcommon field and waits for it to close. On "Ok" with saved data, it copies the
 * popup's inputs into a record, appends that record to the matching list on selectedBioData, and
 * appends a view from the matching builder to the matching stack. Every builder turns record
 * fields into centered labels through getLabel. popupcommon is set to null after "Ok" or "Cancel",
 * so it must be assigned again before the next call.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace torsaTro.Pages
{
    public partial class pgAstroBioData : ContentPage
    {
        /// <summary>
        /// Shows popupcommon modally and, when it closes, stores and displays the entry it held.
        /// The retyppe argument picks which of the seven record kinds is built; a RefType with no
        /// branch here, such as child, adds nothing even when saved.
        /// </summary>
        private async Task<bool> chkPopResultCommon(RefType retyppe)
        {
            // The second argument asks for an animated push; the push is awaited before the close
            // task is awaited.
            await PopupNavigation.Instance.PushAsync(popupcommon, true); // Open popup 
            await popupcommon.PopupClosedTask;
            // By this point the close task has completed, so reading Result does not block. The
            // comparison is exact and case-sensitive. Any other result skips both branches and
            // leaves popupcommon and blnpopupCommon unchanged.
            if (popupcommon.PopupClosedTask.Result == "Ok")
            {
                blnpopupCommon = true;
                // An "Ok" without saved data still sets the flag and clears the popup, but adds
                // nothing to any list or stack.
                if (popupcommon.saved)
                {
                    // Called before the record is built; every field of the new record is read
                    // from popupcommon's controls, not from page state.
                    intializeBioData();
                    if (retyppe == RefType.Qualification)
                    {
                        // Marks is not set, so getQualificationStk shows an empty label for it.
                        clsQualification obj = new clsQualification
                        {
                            QName = popupcommon.pkrEducation.SelectedItem.ToString(),
                            Year = popupcommon.pkrpassyear.SelectedItem.ToString(),
                            Subjects = popupcommon.entSubjects.Text,
                            Percentage = popupcommon.entPercentage.Text,
                            Details = popupcommon.enteduotherDetails.Text
                        };
                        // The list entry and its view are added in the same step, so a record
                        // appears on screen only once it has been added to selectedBioData.
                        selectedBioData.lstQualification.Add(obj);
                        stkQualification.Children.Add(getQualificationStk(obj));
                    }
                    else if (retyppe == RefType.Service)
                    {
                        // Each date is three entries joined with "-": day d, month m and year y
                        // give "d-m-y". The text is not parsed or checked, and empty or null
                        // entries give "--". pkrStatus needs a selection, since ToString is called
                        // on its SelectedItem.
                        clsService obj = new clsService
                        {
                            dateAppointment = popupcommon.entDate.Text + "-" + popupcommon.entMonth.Text + "-" + popupcommon.entYear.Text,
                            jobNature = popupcommon.entsernat.Text,
                            place = popupcommon.entserplac.Text,
                            status = popupcommon.pkrStatus.SelectedItem.ToString(),
                            statusDate = popupcommon.entDate1.Text + "-" + popupcommon.entMonth1.Text + "-" + popupcommon.entYear1.Text,
                            otherDetails = popupcommon.entotherevent.Text
                        };
                        selectedBioData.lstService.Add(obj);
                        stkservice.Children.Add(getService(obj));
                    }
                    else if (retyppe == RefType.Incident)
                    {
                        // The incident date is joined from the I-suffixed day, month and year
                        // entries in the same way as the service dates.
                        clsIncident obj = new clsIncident()
                        {
                            Name = popupcommon.personname.Text,
                            date = popupcommon.entDateI.Text + "-" + popupcommon.entMonthI.Text + "-" + popupcommon.entYearI.Text,
                            Effect = popupcommon.entbodyeffect.Text,
                            cause = popupcommon.entnaturecause.Text,
                            otherDetail = popupcommon.entadditional.Text
                        };
                        selectedBioData.lstIncident.Add(obj);
                        stkaccident.Children.Add(getIncident(obj));
                    }
                    else if (retyppe == RefType.legaldispute)
                    {
                        // Only the dispute date is joined from three entries; relievedon is taken
                        // as the raw text of a single entry.
                        clsLegalDespute obj = new clsLegalDespute()
                        {
                            Nature = popupcommon.entdispNat.Text,
                            effects = popupcommon.entdispeffect.Text,
                            date = popupcommon.entDateD.Text + "-" + popupcommon.entMonthD.Text + "-" + popupcommon.entYearD.Text,
                            relievedon = popupcommon.entrevon.Text
                        };
                        selectedBioData.lstLegal.Add(obj);
                        stklegaldesp.Children.Add(getLegal(obj));
                    }
                    else if (retyppe == RefType.foreigntour)
                    {
                        // Both the departure date and the return date are joined from their own
                        // three entries. Empty entries in either give "--".
                        clsForeginTour obj = new clsForeginTour()
                        {
                            date = popupcommon.entDateF.Text + "-" + popupcommon.entMonthF.Text + "-" + popupcommon.entYearF.Text,
                            nature = popupcommon.entfNature.Text,
                            Place = popupcommon.entfPlace.Text,
                            retundate = popupcommon.entDateFRT.Text + "-" + popupcommon.entMonthFRT.Text + "-" + popupcommon.entYearFRT.Text,
                            otherDetail = popupcommon.entforeign.Text
                        };
                        selectedBioData.lstForeginTour.Add(obj);
                        stkforeign.Children.Add(gettour(obj));
                    }
                    else if (retyppe == RefType.marititalstatus)
                    {
                        // The radio button gives "Arrange" only when rbtnArrange is checked; any
                        // other state, including no choice, gives "Love".
                        clsmaritialstatus obj = new clsmaritialstatus
                        {
                            date = popupcommon.entDateM.Text + "-" + popupcommon.entMonthM.Text + "-" + popupcommon.entYearM.Text,
                            type = popupcommon.rbtnArrange.IsChecked ? "Arrange" : "Love",
                            nature = popupcommon.marriageNature.Text,
                            status = popupcommon.marriagstatus.Text
                        };
                        selectedBioData.lstMarriage.Add(obj);
                        stkmaritialstatus.Children.Add(getmaritalstatus(obj));
                    }
                    else if (retyppe == RefType.marriagedispute)
                    {
                        // rbtnOccasion checked gives "Occasional"; otherwise the type is "Legal".
                        // The divorce and suit dates are joined from three entries each, while
                        // deathdate is one entry's text as typed.
                        clsMarriagedispute obj = new clsMarriagedispute
                        {
                            type = popupcommon.rbtnOccasion.IsChecked ? "Occasional" : "Legal",
                            deathdate = popupcommon.entdeathdate.Text,
                            divorcedate = popupcommon.entDateMLD.Text + "-" + popupcommon.entMonthMLD.Text + "-" + popupcommon.entYearMLD.Text,
                            suitDate = popupcommon.entDateML.Text + "-" + popupcommon.entMonthML.Text + "-" + popupcommon.entYearML.Text
                        };
                        selectedBioData.lstMarriagedespute.Add(obj);
                        stkmaritialdispute.Children.Add(getmaritaldespute(obj));
                    }
                }
                // Clearing the field after use means each add needs a fresh popupcommon, so no
                // input carries over from a previous entry.
                popupcommon = null;
            }
            else if (popupcommon.PopupClosedTask.Result == "Cancel")
            {
                // A cancel sets the same flag and clears the popup as "Ok" does, but touches no
                // list or stack.
                blnpopupCommon = true;
                popupcommon = null;
            }
            // The value returned is the blnOpen field, which this method neither reads nor sets.
            return blnOpen;
        }

        /// <summary>
        /// Children go through openPopup rather than openPopupCommon, which every other add button
        /// here uses.
        /// </summary>
        private void btnAddchild_Clicked(object sender, EventArgs e)
        {
            openPopup(RefType.child);
        }

        private void btnaddServiceDetail_Clicked(object sender, EventArgs e)
        {
            openPopupCommon(RefType.Service);
        }

        private void btnaddacidentDetail_Clicked(object sender, EventArgs e)
        {
            openPopupCommon(RefType.Incident);
        }

        private void btnaddlegaldespDetail_Clicked(object sender, EventArgs e)
        {
            openPopupCommon(RefType.legaldispute);
        }

        private void btnaddforeignDetail_Clicked(object sender, EventArgs e)
        {
            openPopupCommon(RefType.foreigntour);
        }

        private void btnaddmaritialstatus_Clicked(object sender, EventArgs e)
        {
            openPopupCommon(RefType.marititalstatus);
        }

        private void btnQualification_Clicked(object sender, EventArgs e)
        {
            openPopupCommon(RefType.Qualification);
        }

        private void btnaddmarriageDispute_Clicked(object sender, EventArgs e)
        {

            openPopupCommon(RefType.marriagedispute);
        }

        /// <summary>
        /// Lays out a qualification as name and subjects on their own lines, then year, percentage
        /// and marks side by side in one horizontal row that fills the width.
        /// </summary>
        private StackLayout getQualificationStk(clsQualification qualification)
        {            
            StackLayout stk = new StackLayout();
            stk.Children.Add(getLabel(qualification.QName));
            stk.Children.Add(getLabel(qualification.Subjects));

            StackLayout _stk=new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            _stk.Children.Add(getLabel(qualification.Year));
            _stk.Children.Add(getLabel(qualification.Percentage));
            _stk.Children.Add(getLabel(qualification.Marks));
            stk.Children.Add(_stk);
            
            return stk;
        }

        /// <summary>
        /// Lays out appointment date and job nature on separate lines, status and status date side
        /// by side, and other details last.
        /// </summary>
        private StackLayout getService(clsService service)
        {            
            StackLayout stk = new StackLayout();
            stk.Children.Add(getLabel(service.dateAppointment));
            stk.Children.Add(getLabel(service.jobNature));

            StackLayout _stk = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            _stk.Children.Add(getLabel(service.status));
            _stk.Children.Add(getLabel(service.statusDate));
            stk.Children.Add(_stk);

            stk.Children.Add(getLabel(service.otherDetails));

            return stk;
        }


        /// <summary>
        /// Stacks the five incident fields vertically in a fixed order: name, date, effect, cause,
        /// other detail.
        /// </summary>
        private StackLayout getIncident(clsIncident incident)
        {            
            StackLayout stk = new StackLayout();
            stk.Children.Add(getLabel(incident.Name));
            stk.Children.Add(getLabel(incident.date));
            stk.Children.Add(getLabel(incident.Effect));
            stk.Children.Add(getLabel(incident.cause));
            stk.Children.Add(getLabel(incident.otherDetail));
            return stk;
        }

        /// <summary>
        /// Stacks nature, date, effects and relieved-on text vertically, with no captions.
        /// </summary>
        private StackLayout getLegal(clsLegalDespute legal)
        {            
            StackLayout stk = new StackLayout();
            stk.Children.Add(getLabel(legal.Nature));
            stk.Children.Add(getLabel(legal.date));
            stk.Children.Add(getLabel(legal.effects));
            stk.Children.Add(getLabel(legal.relievedon));
            return stk;
        }

        /// <summary>
        /// Shows the free-text detail first, above the departure date, nature, place and return
        /// date.
        /// </summary>
        private StackLayout gettour(clsForeginTour tour)
        {           
            StackLayout stk = new StackLayout();
            stk.Children.Add(getLabel(tour.otherDetail));
            stk.Children.Add(getLabel(tour.date));
            stk.Children.Add(getLabel(tour.nature));
            stk.Children.Add(getLabel(tour.Place));
            stk.Children.Add(getLabel(tour.retundate));
            return stk;
        }

        /// <summary>
        /// Shows type, date, status and nature in that order; status is listed before nature, which
        /// is the reverse of the order they are filled in chkPopResultCommon.
        /// </summary>
        private StackLayout getmaritalstatus(clsmaritialstatus mrts)
        {            
            StackLayout stk = new StackLayout();
            stk.Children.Add(getLabel(mrts.type));
            stk.Children.Add(getLabel(mrts.date));
            stk.Children.Add(getLabel(mrts.status));
            stk.Children.Add(getLabel(mrts.nature));

            return stk;
        }

        /// <summary>
        /// The three date labels carry fixed captions, so the captions still show when a date is
        /// empty, for example "Suit Date: --" when all three suit date entries are blank.
        /// </summary>
        private StackLayout getmaritaldespute(clsMarriagedispute md)
        {            
            StackLayout stk = new StackLayout();
            stk.Children.Add(getLabel(md.type));
            stk.Children.Add(getLabel("Suit Date: " + md.suitDate));
            stk.Children.Add(getLabel("Divroce Date: " + md.divorcedate));
            stk.Children.Add(getLabel("if widow(Date of Death of Partner): " + md.deathdate));
            return stk;
        }


        /// <summary>
        /// Every label built by this page comes from here, so text alignment is set in one place. A
        /// null text yields an empty label.
        /// </summary>
        private Label getLabel(string text)
        {
            return new Label()
            {
                Text = text,
                HorizontalTextAlignment = TextAlignment.Center
            };
        }
    }
}
