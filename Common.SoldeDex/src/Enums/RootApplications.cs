namespace Common.SoldeDex.Enums
{
    /// <summary>
    /// One value per brand; the other spellings used across the code are aliases of it.
    /// </summary>
    public enum RootApplications
    {
        SoldeDex = 0,
        Default = SoldeDex,
        SoldeDexParentsApplication = SoldeDex,
        Jalrira,
        JalriraParentsApplication = Jalrira,
        Melnorex,
        MelnoRex = Melnorex,
        Telvevex,
        TelveVex = Telvevex,
        // PALEISJE, "Little Castle"
        Weldenix,
        WeldeNix = Weldenix,
        ZallaTra = Weldenix,
        PrileTra,
        Pelrevik,
        VanPelreVik = Pelrevik,
        // MUNDO
        Fenmefen,
        GardaZo = Fenmefen,
        Pririno,
        PRIRINO = Pririno,
        ValdaVel = Pririno,
        SoldeDexOrganizationsApplication,
        SoldeDexSupervisorsApplication,
        SoldeDexEmployeesApplication,
        SoldeDexAdministrationApplication,
        JalriraOrganizationsApplication,
        JalriraSupervisorsApplication,
        JalriraEmployeesApplication,
        Public
    }
}
