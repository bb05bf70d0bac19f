/*
 * Request naming a setting's collection and property plus a new value; all three are public
 * setters with no constructor.
 */
#region using
using OneApi.Core.Contracts;
#endregion

namespace OneApi.Core.Dto
{
    public class SetPropertyRequestMessage : IRequest<SetPropertyResponseMessage>
    {
        #region Properties
        public string Collection { get; set; }
        public string Property { get; set; }
        public object Value { get; set; }
        #endregion
    }
}
