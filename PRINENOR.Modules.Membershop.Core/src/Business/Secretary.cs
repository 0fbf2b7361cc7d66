/*
 * Declares an internal class holding nothing but an empty public constructor.
 */
using System.Data.SqlClient;

using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.Core.Business
{
	internal class Secretary
	{
		public Secretary()
		{

		}
	}
}
