/*
 * Serves the cart page and its Ajax actions for the signed-in member. Every request first takes
 * the member's cart. A non-empty "act" query value then updates a quantity, removes an item,
 * clears the cart or returns one item's details, writing a short text or JSON reply and ending the
 * response. Without an action, the first load binds the cart lines and sets the line count and
 * total charges that the page shows.
 */
using System;
using System.Web;
using System.Linq;
using System.Collections.Generic;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;
namespace PRINENOR.Modules.Shop.Templates.standard
{
	/// <summary>
	/// 购物车页
	/// </summary>
	public partial class shoppingcart : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage_Member
	{
		/// <summary>
		/// 购物车中的商品种类数
		/// </summary>
		public int productCount = 0;

		/// <summary>
		/// 购物车中的商品总计
		/// </summary>
		public decimal totalProductCosts = 0.00M;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			string errorInfo = null;

			//初化化并对购物车进行验证和校正
			ShoppingCart shoppingCart = ShoppingCart.TakeCart(MemberID, null, out errorInfo);

			string action = Request.QueryString["act"];
			if (!string.IsNullOrEmpty(action))
			{
				switch (action)
				{
					case "updateQuantity":	//修改数量
						// The item id is read from "carItemID". int.Parse and decimal.Parse throw
						// on missing or non-numeric values, and the reply is "ok" or the cart's
						// error text.
						int cartItemID = int.Parse(Request["carItemID"]);
						decimal quantity = decimal.Parse(Request["quantity"]);

						if (shoppingCart.UpdateProductQuantity(cartItemID, quantity, out errorInfo))
						{
							Response.Write("ok");
						}
						else
						{
							Response.Write(errorInfo);
						}
						Response.End();
						break;

					case "removeProduct":	//删除商品
						cartItemID = int.Parse(Request["carItemID"]);
						if (shoppingCart.RemoveProduct(cartItemID))
						{
							Response.Write("ok");
						}
						else
						{
							Response.Write(errorInfo);
						}
						Response.End();
						break;
					case "clearCart":	//清空购物车
						if (shoppingCart.ClearCart(""))
						{
							Response.Write("ok");
						}
						else
						{
							Response.Write(errorInfo);
						}
						Response.End();
						break;

					case "getCartItemInfo":	//获取购物车中的单一商品信息
						cartItemID = int.Parse(Request["carItemID"]);
						var cartItem = shoppingCart.GetCartItemEntity(cartItemID);

						// A found item is returned as a flat JSON object of string values, with
						// money to two decimals, e.g.
						// {"Discount_Desc":"","Quantity":"2","Price":"9.90","Charges":"19.80","Costs":"15.00"};
						// an empty body means the item was not found.
						if (cartItem != null && cartItem.RID != 0)
						{
							//构造产品规格json字符串
							Dictionary<string, string> properties = new Dictionary<string, string>();
							properties.Add("Discount_Desc", cartItem.Discount_Desc);
							properties.Add("Quantity", cartItem.Quantity.ToString());

							properties.Add("Price", cartItem.Price.ToString("F2"));

							properties.Add("Charges", cartItem.Charges.ToString("F2"));

							properties.Add("Costs", cartItem.Costs.ToString("F2"));

							List<string> list = new List<string>();
							string propertyValue = "";
							string quotedKey = "";
							string quotedValue = "";
							foreach (string key in properties.Keys)
							{
								propertyValue = "";
								if (!properties.TryGetValue(key, out propertyValue))
								{
									throw new Exception("没有找到" + key + "的值！");
								}
								quotedKey = "\"" + key + "\"";
								quotedValue = "\"" + propertyValue + "\"";
								list.Add(quotedKey + ":" + quotedValue);
							}
							string[] strArray = list.ToArray();
							string strValue = "{" + string.Join(",", strArray) + "}";

							//给响应流中写入产品规格信息
							Response.Write(strValue);
						}
						else
						{
							//给响应流中写入空则表明购物车中没有找有该商品
							Response.Write("");
						}
						Response.End();
						break;
				}
			}
			else
			{
				if (!Page.IsPostBack)
				{
					List<ShoppingCartItemInfo> cartProducts = shoppingCart.GetItems();
					rpMain.DataSource = cartProducts;
					rpMain.DataBind();

					// productCount counts cart lines, not units, and totalProductCosts sums each
					// line's Charges.
					productCount = cartProducts.Count;	//商品种类数
					totalProductCosts = cartProducts.Sum(p => p.Charges);
				}
			}
		}
	}
}
