/*
 * Reply to a view-samples request. It carries the category tree to display, any errors, and
 * whether the data came from an online source.
 */
#region using
using OneApi.Core.Contracts;
using OneApi.Core.Interfaces;
using System.Collections.Generic;
#endregion

namespace OneApi.Core.Dto
{
	public class ViewSamplesResponseMessage : ResponseMessage
    {
		#region Properties
		public List<string> Errors { get; private set; }

        public bool Online { get; private set; }

        public ICategoryData CategoryData { get; private set; }
		#endregion

		#region Constructor
		/// <summary>
		/// categoryData comes before errors in this signature, unlike the other replies, whose
		/// error list follows the success flag directly.
		/// </summary>
		public ViewSamplesResponseMessage(bool success, ICategoryData categoryData, List<string> errors, bool online, string message = null)
			: base(success, message)
		{
			Errors = errors;
            Online = online;
            CategoryData = categoryData;
		}
		#endregion
	}
}
