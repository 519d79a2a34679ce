/*
 * Shows a TextInputDialogFragment and returns the user's text asynchronously. The service is the
 * dialog's listener, and OK and Cancel both complete the shared TaskCompletionSource with the
 * dialog's Text.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Yaht3D.SharedGame.PlatformAbstractions;

namespace Yaht3D.Droid.Platform
{
    class TextEntryPromptService : ITextEntryPromptService, TextInputDialogFragment.ITextInputDialogListener
    {
        private Activity _activity;
        private View _parentView;
        private global::Android.Content.Context _context;

        public TextEntryPromptService(Activity activity, View parentView, global::Android.Content.Context context)
        {
            this._activity = activity;
            this._parentView = parentView;
            this._context = context;
        }

        public void OnDialogCancel(TextInputDialogFragment dialogFragment)
        {
            // The fragment updates Text only on OK, so cancelling returns the original textToEdit
            // unchanged.
            dialogFragment.TaskCompletionSource.SetResult(dialogFragment.Text);
        }

        public void OnDialogPositiveClick(TextInputDialogFragment dialogFragment)
        {
            dialogFragment.TaskCompletionSource.SetResult(dialogFragment.Text);
        }

        public async Task<string> ShowTextEntryPrompt(string prompt, string textToEdit)
        {
            var taskCompletionSource = new TaskCompletionSource<string>();

            var dialog = new TextInputDialogFragment()
            {
                TaskCompletionSource = taskCompletionSource,
                Prompt = prompt,
                Text = textToEdit,
                DialogListener = this
            };

            dialog.Show(_activity.FragmentManager, "something");
            // OnViewCreated loads the dialog font from this AssetManager, so it must be set before
            // the dialog's view is created.
            dialog.AssetManager = _activity.Assets;

            // Waits until one of the listener callbacks sets the result.
            return await taskCompletionSource.Task;
        }
    }
}
