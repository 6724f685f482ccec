/*
 * Input handlers for a popup's date entry fields, together with setup and close logic. The
 * text-changed handlers for the day, month and year fields check each new value, show a toast when
 * a number is out of range, and move focus to the next field once enough digits are typed; each
 * chain ends on the save button. The save and close handlers set the shared saved flag, complete
 * taskCompletionSource with "Ok" or "Cancel", and close every open popup.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using torsaTro.Render;
using torsaTro.Interfaces;

namespace torsaTro.Popups
{
	public partial class popupAstroCommon : PopupPage
    {
        private void entMonthML_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An emptied field is accepted without checks, so the user can delete every digit.
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;
            try
            {
                // Convert.ToInt32 throws on text that is not a number, and the catch below then
                // puts back the previous text. A value over 12 only shows a toast and stays in the
                // field.
                if (Convert.ToInt32(e.NewTextValue) > 12)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Month");
                    return;
                }
                // Focus moves on after exactly two characters, so typing "1" waits for a second
                // digit before the year field gets focus.
                if(e.NewTextValue.Length==2)
                    entYearML.Focus();
            }
            catch (Exception ex)
            {
                entMonthML.Text = e.OldTextValue;
            }
            
        }

        private void entYearML_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;
            try
            {
                if (e.NewTextValue.Length > 12)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Month");
                    return;
                }
                // A four-digit year is treated as complete and focus moves to the save button.
                if (e.NewTextValue.Length == 4)
                    btnsave.Focus();
            }
            catch (Exception ex)
            {
                entYearML.Text = e.OldTextValue;
            }
        }

        private void entDateMLD_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;
            try
            {
                if (Convert.ToInt32(e.NewTextValue) > 31)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Date");
                    // Too-large text is only rolled back when it has grown past two characters.
                    // For example, "45" stays in the field with a toast, but typing "311" after
                    // "31" restores "31".
                    if (e.NewTextValue.Length > 2)
                        entDateMLD.Text = e.OldTextValue;
                    return;
                }
                if (e.NewTextValue.Length == 2)
                    entMonthMLD.Focus();
            }
            catch (Exception ex)
            {
                entDateMLD.Text = e.OldTextValue;
            }

        }

        private void entMonthMLD_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;
            try
            {
                if (Convert.ToInt32(e.NewTextValue) > 12)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Month");
                    return;
                }
                if (e.NewTextValue.Length == 2)
                    entYearMLD.Focus();
            }
            catch (Exception ex)
            {
                entMonthMLD.Text = e.OldTextValue;
            }
        }

        private void entYearMLD_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;
            try
            {
                if (e.NewTextValue.Length > 12)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Month");
                    return;
                }
                if (e.NewTextValue.Length == 4)
                    btnsave.Focus();
            }
            catch (Exception ex)
            {
                entYearMLD.Text = e.OldTextValue;
            }
        }
        
        private void loadyear(Picker pkr)
        {
            DateTime dtday = DateTime.Now;
            // Range(Year - 100, 101) gives 101 entries, from the year a hundred years back up to
            // the current year, both included.
            pkr.ItemsSource = Enumerable.Range(dtday.Year - 100, 101).ToList();
            pkr.SelectedItem = dtday.Year;
        }
        private void btnSave_click(object sender, EventArgs e)
        {
            saved = true;
            // TrySetResult returns false instead of throwing when the task is already complete, so
            // a second tap does no harm.
            taskCompletionSource.TrySetResult("Ok");
            // The returned task is not awaited, so the handler returns before the popups have
            // finished closing.
            PopupNavigation.Instance.PopAllAsync(true);
        }

        private void btnClose_Clicked(object sender, EventArgs e)
        {
            saved = false;
            taskCompletionSource.TrySetResult("Cancel");
            PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
