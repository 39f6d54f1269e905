/*
 * Common base for Spine property attributes: a data field name and a prefix filter.
 */
using UnityEngine;

namespace Spine.Unity {
	public abstract class SpineAttributeBase : PropertyAttribute {
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
	}
}
