/*
 * Contract for objects that carry a replaceable list of toolchain names.
 */
using System.Collections.Generic;

namespace OneApi.Core.Contracts
{
    public interface IConvertable
    {
        List<string> Toolchains { get; set; }
    }
}
