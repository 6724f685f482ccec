/*
 * Popup page that shows one of several detail-entry sections, picked by the RefType passed to the
 * constructor: it makes that section's stack layout visible and sets a matching heading. Groups of
 * day, month and year entries have TextChanged handlers. Day and month handlers parse the text and
 * show a toast through the IToastMessage dependency service when a day is above 31 or a month
 * above 12. Text that fails to parse is rolled back to its previous value. Focus moves from day to
 * month to year and then to btnsave as each field fills. The caller gets PopupClosedTask, whose
 * completion source is recreated in OnAppearing, so it must be read only after the popup has
 * appeared.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
	    [XamlCompilation(XamlCompilationOptions.Compile)]
	    public partial class popupAstroCommon : PopupPage
        {
            /// <summary>
            /// Bindable flag. The setter raises PropertyChanged with a null name, which tells
            /// bindings that every property of the page may have changed, not only this one.
            /// </summary>
            public bool easyinput
            {
                get { return _easyinput; }
                set
                {
                    _easyinput = value;
                    OnPropertyChanged(null);
                }
            }
            /// <summary>
            /// InitializeComponent must run first because it creates the named stacks, labels and
            /// pickers used below. Only the branch that matches type makes its stack visible. A
            /// RefType value that matches none of the seven branches leaves the heading and every
            /// section as the XAML defines them.
            /// </summary>
            public popupAstroCommon(Pages.RefType type)
            {
                InitializeComponent();

                if (type == Pages.RefType.Qualification)
                {
                    stkQualification.IsVisible = true;
                    lblheading.Text = "Qualification Details";
                    // The Qualification section fills pkrpassyear through loadyear and selects the
                    // first education entry, so the education picker opens with an item chosen
                    // rather than with nothing selected.
                    loadyear(pkrpassyear);
                    pkrEducation.SelectedIndex = 0;
                }
                else if (type == Pages.RefType.Service)
                {
                    lblheading.Text = "Service/Business Details";
                    stkService.IsVisible = true;

                }
                else if (type == Pages.RefType.Incident)
                {
                    lblheading.Text = "Accident/Death Details";
                    stkIncident.IsVisible = true;
                }
                else if (type == Pages.RefType.legaldispute)
                {
                    lblheading.Text = "Legal Desputes/Illness Details";
                    stkLegalDispute.IsVisible = true;
                }
                else if (type == Pages.RefType.foreigntour)
                {
                    lblheading.Text = "Foreign Tour Detail";
                    stkforeigntour.IsVisible = true;
                }
                else if (type == Pages.RefType.marititalstatus)
                {
                    lblheading.Text = "Maritial Status Details";
                    stkmarititalstatus.IsVisible = true;
                }
                else if (type == Pages.RefType.marriagedispute)
                {
                    lblheading.Text = "Marriage Desputes Details";
                    stkmarriagedispute.IsVisible = true;
                }

            }
            /// <summary>
            /// Public field, starting false, that code holding the page can read or set.
            /// </summary>
            public bool saved = false;
            /// <summary>
            /// Backing field for easyinput. It starts true, so the property reads true before
            /// anything assigns it. Writing this field directly skips the change notification that
            /// the property setter raises.
            /// </summary>
            private bool _easyinput = true;
            /// <summary>
            /// Creates a fresh completion source every time the popup appears. A task taken from
            /// PopupClosedTask during an earlier appearance is therefore not the one that later
            /// completions finish.
            /// </summary>
            protected override void OnAppearing()
            {
                taskCompletionSource = new TaskCompletionSource<string>();
            }
            /// <summary>
            /// Returns the task of whichever source is current. Before the first OnAppearing the
            /// field is null and reading this throws NullReferenceException, so callers must fetch
            /// it after the popup is shown.
            /// </summary>
            public Task<string> PopupClosedTask => taskCompletionSource.Task;
            /// <summary>
            /// Completing this source with a string is what finishes the task handed out by
            /// PopupClosedTask.
            /// </summary>
            TaskCompletionSource<string> taskCompletionSource;

            /// <summary>
            /// Empty text returns early, so clearing the field raises no toast. Convert.ToInt32
            /// throws FormatException for text such as "1a" or a lone "-", and OverflowException
            /// beyond the Int32 range. Both land in the catch, which restores OldTextValue.
            /// Assigning Text raises TextChanged again with the restored value, which then runs
            /// through this handler once more.
            /// </summary>
            private void entDate_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    // Trace: "3" passes. "35" is above 31, so the toast shows, but with only two
                    // characters it stays in the entry. "351" is above 31 and three characters
                    // long, so the previous text "35" comes back.
                    if (Convert.ToInt32(e.NewTextValue) > 31)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Date");
                        if (e.NewTextValue.Length > 2)
                            entDate.Text = e.OldTextValue;
                    }
                    else
                    {
                        // A valid two-character day such as "07" hands focus to entMonth. A single
                        // digit like "7" keeps focus so a second digit can follow.
                        if (e.NewTextValue.Length == 2)
                            entMonth.Focus();
                    }
                }
                catch (Exception)
                {
                    entDate.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Unlike the day handler, an out-of-range month is only reported. "13" shows the toast
            /// and remains in the entry, because this path has no length check and no revert. Only
            /// a parse failure restores the previous text.
            /// </summary>
            private void entMonth_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {


                    if (Convert.ToInt32(e.NewTextValue) > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        // Two characters within range, e.g. "04", move focus to entYear.
                        if (e.NewTextValue.Length == 2)
                            entYear.Focus();
                    }
                }
                catch (Exception)
                {
                    entMonth.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Year text is never converted to a number here, so letters are not rejected by this
            /// handler. The only checks are on the length of the text.
            /// </summary>
            private void entYear_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    // With more than 12 characters the "Enter Valid Month" toast shows, but the
                    // text is kept.
                    if (e.NewTextValue.Length > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        // At exactly four characters, e.g. "1998", focus jumps to btnsave. A fifth
                        // character does not move it again, since only length 4 triggers the jump.
                        if (e.NewTextValue.Length == 4)
                            btnsave.Focus();
                    }
                }
                catch (Exception)
                {
                    entYear.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Same day rules as entDate_TextChanged, applied to entDate1 and leading on to
            /// entMonth1.
            /// </summary>
            private void entDate1_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    // Only the upper bound is tested: "00" parses to 0, passes, and moves focus
                    // on.
                    if (Convert.ToInt32(e.NewTextValue) > 31)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Date");
                        if (e.NewTextValue.Length > 2)
                            entDate1.Text = e.OldTextValue;
                    }
                    else
                    {
                        if (e.NewTextValue.Length == 2)
                            entMonth1.Focus();
                    }
                }
                catch (Exception)
                {
                    entDate1.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Month rules as in entMonth_TextChanged, for entMonth1. "12" is the largest value
            /// that avoids the toast.
            /// </summary>
            private void entMonth1_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (Convert.ToInt32(e.NewTextValue) > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        if (e.NewTextValue.Length == 2)
                            entYear1.Focus();
                    }
                }
                catch (Exception)
                {
                    entMonth1.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Year step of the group ending in 1. Every year handler, whichever group it belongs
            /// to, sends focus to the same btnsave at four characters.
            /// </summary>
            private void entYear1_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (e.NewTextValue.Length > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        if (e.NewTextValue.Length == 4)
                            btnsave.Focus();
                    }
                }
                catch (Exception)
                {
                    entYear1.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Day rules for entDateI, leading on to entMonthI.
            /// </summary>
            private void entDateI_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (Convert.ToInt32(e.NewTextValue) > 31)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Date");
                        // A three-digit entry such as "310" is above 31 and longer than two
                        // characters, so the earlier text is put back.
                        if (e.NewTextValue.Length > 2)
                            entDateI.Text = e.OldTextValue;
                    }
                    else
                    {
                        if (e.NewTextValue.Length == 2)
                            entMonthI.Focus();
                    }
                }
                catch (Exception)
                {
                    // Text such as "1." is not a valid integer for Convert.ToInt32, so it is
                    // replaced by the previous "1".
                    entDateI.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Month rules for entMonthI, leading on to entYearI once two characters are in range.
            /// </summary>
            private void entMonthI_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (Convert.ToInt32(e.NewTextValue) > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        if (e.NewTextValue.Length == 2)
                            entYearI.Focus();
                    }
                }
                catch (Exception)
                {
                    entMonthI.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Year step for entYearI. Length alone decides between the toast, the move to btnsave,
            /// or nothing.
            /// </summary>
            private void entYearI_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (e.NewTextValue.Length > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        if (e.NewTextValue.Length == 4)
                            btnsave.Focus();
                    }
                }
                catch (Exception)
                {
                    entYearI.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Day rules for entDateD, leading on to entMonthD.
            /// </summary>
            private void entDateD_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (Convert.ToInt32(e.NewTextValue) > 31)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Date");
                        if (e.NewTextValue.Length > 2)
                            entDateD.Text = e.OldTextValue;
                    }
                    else
                    {
                        // "-3" parses to -3, which is not above 31 and has two characters, so
                        // focus moves to entMonthD.
                        if (e.NewTextValue.Length == 2)
                            entMonthD.Focus();
                    }
                }
                catch (Exception)
                {
                    entDateD.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Month rules for entMonthD. A value over 12 only raises the toast and keeps the text.
            /// </summary>
            private void entMonthD_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (Convert.ToInt32(e.NewTextValue) > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        if (e.NewTextValue.Length == 2)
                            entYearD.Focus();
                    }
                }
                catch (Exception)
                {
                    entMonthD.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Year step for entYearD, using the same length checks as the other year handlers.
            /// </summary>
            private void entYearD_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (e.NewTextValue.Length > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        if (e.NewTextValue.Length == 4)
                            btnsave.Focus();
                    }
                }
                catch (Exception)
                {
                    entYearD.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Day rules for entDateF, leading on to entMonthF.
            /// </summary>
            private void entDateF_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (Convert.ToInt32(e.NewTextValue) > 31)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Date");
                        if (e.NewTextValue.Length > 2)
                            entDateF.Text = e.OldTextValue;
                    }
                    else
                    {
                        if (e.NewTextValue.Length == 2)
                            entMonthF.Focus();
                    }
                }
                catch (Exception)
                {
                    // A long run of digits such as "99999999999" overflows Int32, so
                    // Convert.ToInt32 throws and the previous text is restored.
                    entDateF.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Month rules for entMonthF, leading on to entYearF.
            /// </summary>
            private void entMonthF_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (Convert.ToInt32(e.NewTextValue) > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        if (e.NewTextValue.Length == 2)
                            entYearF.Focus();
                    }
                }
                catch (Exception)
                {
                    entMonthF.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Year step for entYearF. The catch restores OldTextValue if the toast or focus call
            /// throws.
            /// </summary>
            private void entYearF_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (e.NewTextValue.Length > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        if (e.NewTextValue.Length == 4)
                            btnsave.Focus();
                    }
                }
                catch (Exception)
                {
                    entYearF.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Day rules for entDateFRT, leading on to entMonthFRT.
            /// </summary>
            private void entDateFRT_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (Convert.ToInt32(e.NewTextValue) > 31)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Date");
                        if (e.NewTextValue.Length > 2)
                            entDateFRT.Text = e.OldTextValue;
                    }
                    else
                    {
                        if (e.NewTextValue.Length == 2)
                            entMonthFRT.Focus();
                    }
                }
                catch (Exception)
                {
                    entDateFRT.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Month rules for entMonthFRT, leading on to entYearFRT.
            /// </summary>
            private void entMonthFRT_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (Convert.ToInt32(e.NewTextValue) > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        if (e.NewTextValue.Length == 2)
                            entYearFRT.Focus();
                    }
                }
                catch (Exception)
                {
                    entMonthFRT.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Year step for entYearFRT, focusing btnsave at four characters.
            /// </summary>
            private void entYearFRT_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (e.NewTextValue.Length > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        if (e.NewTextValue.Length == 4)
                            btnsave.Focus();
                    }
                }
                catch (Exception)
                {
                    entYearFRT.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Day rules for entDateM, leading on to entMonthM.
            /// </summary>
            private void entDateM_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (Convert.ToInt32(e.NewTextValue) > 31)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Date");
                        if (e.NewTextValue.Length > 2)
                            entDateM.Text = e.OldTextValue;
                    }
                    else
                    {
                        if (e.NewTextValue.Length == 2)
                            entMonthM.Focus();
                    }
                }
                catch (Exception)
                {
                    entDateM.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Month rules for entMonthM, leading on to entYearM.
            /// </summary>
            private void entMonthM_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (Convert.ToInt32(e.NewTextValue) > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        if (e.NewTextValue.Length == 2)
                            entYearM.Focus();
                    }
                }
                catch (Exception)
                {
                    entMonthM.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Year step for entYearM, checked by length in the same way as the other year entries.
            /// </summary>
            private void entYearM_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (e.NewTextValue.Length > 12)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                }
                    else
                    {
                        if (e.NewTextValue.Length == 4)
                            btnsave.Focus();
                    }
                }
                catch (Exception)
                {
                    entYearM.Text = e.OldTextValue;
                }
            }

            /// <summary>
            /// Day rules for entDateML. A valid two-character day moves focus to entMonthML, and a
            /// parse failure restores the previous text.
            /// </summary>
            private void entDateML_TextChanged(object sender, TextChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.NewTextValue)) return;
                try
                {
                    if (Convert.ToInt32(e.NewTextValue) > 31)
                    {
                        DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Date");
                        if (e.NewTextValue.Length > 2)
                            entDateML.Text = e.OldTextValue;
                    }
                    else
                    {
                        if (e.NewTextValue.Length == 2)
                            entMonthML.Focus();
                    }
                }
                catch (Exception)
                {
                    entDateML.Text = e.OldTextValue;
                }
            }
        }
}
