/*
 * Describes a component: its identity, author details, status and a version kept as text, with a
 * numeric Version view.
 */
using System;

namespace Calranex.ClickToCall.Common.Core
{
	[Serializable] 
	public class ComponentInfo
	{
		public string					name;
		public string					displayName;
		public IConfig.Status			status;
		public uint						ID				= 0;
		public string					author;
		public string					copyright;
		public DateTime					created;
		public string					authorUrl;
		public string					supportUrl;
		public string					description;
		public bool						replicatedDb	= false;

		public string					version;
		public double Version
		{
			get
			{
				try
				{
					// Double.Parse uses the current culture, and any failure, such as null or
					// non-numeric text, yields 0. For example, "2.5" gives 2.5, but null gives 0.
					return Double.Parse(version);
				}
				catch(Exception)
				{
					return 0;
				}
			}
		
			set { version = value.ToString(); }
		}
	}
}
