/// <summary>
/// Purchase IDs of the inventory items the game treats specially.
/// </summary>
public static class InventoryManager {
	
	public static string invulnerableID = "invincible1";	// the invincible zombie
}
