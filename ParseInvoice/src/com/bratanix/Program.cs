/*
 * Entry point whose Main calls CheckCmdArgs once and then returns.
 */
namespace com.bratanix
{
    partial class Program
    {
        static void Main(string[] args)
        {
            // Called without args, so it reads no parameters from Main.
            CheckCmdArgs();

        }


    }

}
