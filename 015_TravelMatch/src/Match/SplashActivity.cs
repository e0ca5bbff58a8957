/*
 * Starts MainActivity from a separate task each time this activity resumes, copying any launch
 * extras such as notification data, then finishes itself.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using TravelMatch;
using System.Threading.Tasks;

namespace Match
{
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();

            Task task = new Task(() => { StartMain(); });
            task.Start();
        }

        public async void StartMain()
        {
            // Runs on a pool task. After a 50 ms delay it launches MainActivity with the copied
            // extras and finishes this activity.
            await Task.Delay(50);

            // Launch main activity
            Intent intent = new Intent(this, typeof(MainActivity));
            if (this.Intent?.Extras != null)
            {
                intent.PutExtras(this.Intent.Extras);
            }
            StartActivity(intent);
            Finish();
        }
    }
}
