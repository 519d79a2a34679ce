// Stand-in for the Android host: what Android does when the app's icon is tapped.
using Yaht3D.Droid;

new MainActivity().PerformCreate(null);
