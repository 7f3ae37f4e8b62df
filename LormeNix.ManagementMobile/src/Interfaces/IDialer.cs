/*
 * Platform service that dials a number and returns a bool.
 */
namespace LormeNix.ManagementMobile.Interfaces
{
    public interface IDialer
    {
        bool Dial(string number);
    }
}
