/*
 * Whether the old sprite prototype's right menu is open.
 */
public static class Rightmenu
{
    public static bool rightMenuOpen;
}
