#pragma warning disable 1591

namespace Yaht3D.Droid
{
	public partial class Resource
	{
		public partial class Id
		{
			// aapt resource value: 0x7F090000
			public const int buttonCancel = 2131296256;
			
			// aapt resource value: 0x7F090001
			public const int buttonOk = 2131296257;
			
			// aapt resource value: 0x7F090002
			public const int editTextUserInput = 2131296258;
			
			// aapt resource value: 0x7F090003
			public const int textViewDisplayPrompt = 2131296259;
			
			private Id()
			{
			}
		}
		
		public partial class Layout
		{
			// aapt resource value: 0x7F0C0000
			public const int textinputdialog = 2131492864;
			
			private Layout()
			{
			}
		}
	}
}
#pragma warning restore 1591
