// Stand-in for the program's hidden strings. This is not the real string table: no entry is
// decoded or guessed. Each entry returns its own name, so the view and the other classes can
// agree with the code on tags, resource keys and property names. The few exceptions return the
// value without which the code could not run at all:
//   21, 46, 47: "" (the empty default, DataView's row filter and sort);
//   28: the same column as 40; 49: "*" (every file is offered to LittleCMS);
//   53: "r" (LittleCMS's read mode); 65: "Value" (the Slider property the boxes bind to);
//   66: "{0}" (a plain number format, so the boxes parse).
namespace Localization
{
	public static class StringTable
	{
		public static string DecodedString09() { return nameof(DecodedString09); }
		public static string DecodedString21() { return ""; }
		public static string DecodedString24() { return nameof(DecodedString24); }
		public static string DecodedString25() { return nameof(DecodedString25); }
		public static string DecodedString26() { return nameof(DecodedString26); }
		public static string DecodedString27() { return nameof(DecodedString27); }
		public static string DecodedString28() { return DecodedString40(); }
		public static string DecodedString29() { return nameof(DecodedString29); }
		public static string DecodedString30() { return nameof(DecodedString30); }
		public static string DecodedString31() { return nameof(DecodedString31); }
		public static string DecodedString32() { return nameof(DecodedString32); }
		public static string DecodedString33() { return nameof(DecodedString33); }
		public static string DecodedString34() { return nameof(DecodedString34); }
		public static string DecodedString35() { return nameof(DecodedString35); }
		public static string DecodedString36() { return nameof(DecodedString36); }
		public static string DecodedString37() { return nameof(DecodedString37); }
		public static string DecodedString38() { return nameof(DecodedString38); }
		public static string DecodedString39() { return nameof(DecodedString39); }
		public static string DecodedString40() { return nameof(DecodedString40); }
		public static string DecodedString41() { return nameof(DecodedString41); }
		public static string DecodedString42() { return nameof(DecodedString42); }
		public static string DecodedString43() { return nameof(DecodedString43); }
		public static string DecodedString44() { return nameof(DecodedString44); }
		public static string DecodedString45() { return nameof(DecodedString45); }
		public static string DecodedString46() { return ""; }
		public static string DecodedString47() { return ""; }
		public static string DecodedString48() { return nameof(DecodedString48); }
		public static string DecodedString49() { return "*"; }
		public static string DecodedString50() { return nameof(DecodedString50); }
		public static string DecodedString51() { return nameof(DecodedString51); }
		public static string DecodedString52() { return nameof(DecodedString52); }
		public static string DecodedString53() { return "r"; }
		public static string DecodedString54() { return nameof(DecodedString54); }
		public static string DecodedString55() { return nameof(DecodedString55); }
		public static string DecodedString56() { return nameof(DecodedString56); }
		public static string DecodedString57() { return nameof(DecodedString57); }
		public static string DecodedString58() { return nameof(DecodedString58); }
		public static string DecodedString59() { return nameof(DecodedString59); }
		public static string DecodedString60() { return nameof(DecodedString60); }
		public static string DecodedString61() { return nameof(DecodedString61); }
		public static string DecodedString62() { return nameof(DecodedString62); }
		public static string DecodedString63() { return nameof(DecodedString63); }
		public static string DecodedString64() { return nameof(DecodedString64); }
		public static string DecodedString65() { return "Value"; }
		public static string DecodedString66() { return "{0}"; }
		public static string DecodedString67() { return nameof(DecodedString67); }
		public static string DecodedString68() { return nameof(DecodedString68); }
		public static string DecodedString69() { return nameof(DecodedString69); }
		public static string DecodedString70() { return nameof(DecodedString70); }
		public static string DecodedString71() { return nameof(DecodedString71); }
		public static string DecodedString72() { return nameof(DecodedString72); }
		public static string DecodedString73() { return nameof(DecodedString73); }
		public static string DecodedString74() { return nameof(DecodedString74); }
		public static string DecodedString75() { return nameof(DecodedString75); }
		public static string DecodedString76() { return nameof(DecodedString76); }
		public static string DecodedString77() { return nameof(DecodedString77); }
		public static string DecodedString78() { return nameof(DecodedString78); }
		public static string DecodedString79() { return nameof(DecodedString79); }
		public static string DecodedString80() { return nameof(DecodedString80); }
		public static string DecodedString81() { return nameof(DecodedString81); }
		public static string DecodedString82() { return nameof(DecodedString82); }
		public static string DecodedString83() { return nameof(DecodedString83); }
		public static string DecodedString85() { return nameof(DecodedString85); }
		public static string DecodedString86() { return nameof(DecodedString86); }
		public static string DecodedString87() { return nameof(DecodedString87); }
		public static string DecodedString88() { return nameof(DecodedString88); }
		public static string DecodedString89() { return nameof(DecodedString89); }
		public static string DecodedString90() { return nameof(DecodedString90); }
		public static string DecodedString91() { return nameof(DecodedString91); }
	}
}
