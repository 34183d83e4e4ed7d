namespace CompilerGenerated
{
	// NotificationPopup.AddButton's callback: function(): void
	public delegate void acf();
}
