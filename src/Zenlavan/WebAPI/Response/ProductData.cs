/*
 * Serializable product entry holding an array of product details.
 */
using System;

namespace Zenlavan.WebAPI.Response
{
	[Serializable]
	public class ProductData
	{
		public ProductDetail[] detail;
	}
}
