/*
 * Names the two tools, VTUNE and ADVISOR, as enum members numbered 0 and 1 in declaration order.
 */
namespace OneApi.Core.Constants
{
    public enum Components
    {
        VTUNE,
        ADVISOR
    }
}
