namespace OneApi.Core.Constants
{
    public enum VsVersions
    {
        /// <summary>
        /// Values are the real version or year numbers, so casting a number such as 2017 gives a
        /// named member.
        /// </summary>
        VisualStudio2015 = 2015,
        VisualStudio14 = 14,
        VisualStudio2017 = 2017,
        VisualStudio15 = 15,
        VisualStudio2019 = 2019,
        VisualStudio16 = 16,
        /// <summary>
        /// Host major versions, named by the setvars argument they select: 15 is Visual Studio
        /// 2017, 16 is 2019, and 17, the next host, also takes the 2019 argument.
        /// </summary>
        Seventeen = 15,
        Nineteen = 16,
        Eighteen = 17
    }
}
