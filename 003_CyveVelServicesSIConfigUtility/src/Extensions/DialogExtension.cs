using System.Threading.Tasks;
using System.Windows.Forms;

namespace CyveVel.Services.SI.ConfigUtility.Extensions
{
    public static class DialogExtension
    {
        /// <summary>
        /// Extension to dialog box to make it show with await
        /// by yielding the execution next call context prior to executing
        /// the function.
        /// </summary>
        public static async Task<DialogResult> ShowDialogAsync(this Form @this)
        {
            // Yielding first lets the caller's await return before the modal loop starts, so the
            // dialog never blocks the code that awaited it.
            await Task.Yield();

            // A form closed during the yield cannot be shown, so Cancel is reported instead of
            // calling ShowDialog on a disposed form.
            if (@this.IsDisposed)
            {
                return DialogResult.Cancel;
            }

            return @this.ShowDialog();
        }
    }
}
