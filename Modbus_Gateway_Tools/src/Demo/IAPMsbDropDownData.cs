/*
 * Read-only id and description, plus a settable UnCheckable flag.
 */
namespace Demo
{
    public interface IAPMsbDropDownData
    {
        string Id { get; }


        string Desc { get; }


        bool UnCheckable
        {
            get;
            set;
        }
    }
}
