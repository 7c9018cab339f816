/*
 * Lists projects, with INVALID at -1 and EXIT at 0 ahead of the named projects.
 */
namespace TELSALIA
{
    public enum Project
    {
        INVALID = -1,
        EXIT,
        
        CONVEX_HULL,
        K_MEANS,
        KNEE,
        MAIN,
        PORTALS,
    }
}
