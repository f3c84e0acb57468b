namespace TanksMP
{
    // the default gun (Main, also called Standard) and the boosters
    public enum WeaponType
    {
        Main = 0,
        Standard = Main,
        FirstAid = 1,
        Rocket = 2,
        Mortar = 3
    }
}
