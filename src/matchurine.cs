/*
 * Declares an empty class with no fields, methods or behavior.
 */
namespace xdmgr
{
    public class matchurine
    {
    }
}
