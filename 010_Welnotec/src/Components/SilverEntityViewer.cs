using System;
using TorveNor;
using TorveNor.Design;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;
using TorveNor.DataTypes;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Data.DataTypes; // FileData
using TorveNor.ServiceLayer.Services.FileReference;
using Welnotec.Comunication;
using TorveNor.Design.ConfigurationStorage.Attributes;

#if SERVER
using TorveNor.ServiceLayer;
#else
#endif

namespace Welnotec.Components
{
    public class SilverEntityViewer : ContentBase<object>
    {
		private string entityTypeDataName;
		private string entityIdDataName;
		private string entityID;
		private string entityTypeName;
		private bool staticEntityType;
		private bool staticEntityID;

		// Transfer Data
		#region Mode: Static Entity Type

		[WritableValue()]
		[PropertyClassification(0, "Static Entity Type", new string[] { "Data" })]
		public bool StaticEntityType
		{
			get
			{
				return this.staticEntityType;
			}
			set
			{
				this.staticEntityType = value;
				this.OnPropertyChanged("StaticEntityType");
			}
		}

		#endregion


		#region Mode: Static Entity ID

		[WritableValue()]
		[PropertyClassification(3, "Static Entity ID", new string[] { "Data" })]
		public bool StaticEntityID
		{
			get
			{
				return this.staticEntityID;
			}
			set
			{
				this.staticEntityID = value;
				this.OnPropertyChanged("StaticEntityID");
			}
		}

		#endregion

		#region Transfer - Entity Type

		[WritableValue()]
		[PropertyClassification(2, "Entity Type Data Name", new string[] { "Data" })]
		[PropertyHiddenByValue("StaticEntityType", true, true)]
		public string EntityTypeDataName
		{
			get
			{
				return this.entityTypeDataName;
			}
			set
			{
				this.entityTypeDataName = value;
				this.OnPropertyChanged("EntityTypeDataName");
			}
		}

		#endregion

		
		#region Transfer - Entity ID

		[WritableValue()]
		[PropertyClassification(5, "Entity ID Data Name", new string[] { "Data" })]
		[PropertyHiddenByValue("StaticEntityID", true, true)]
		public string EntityIdDataName
		{
			get
			{
				return this.entityIdDataName;
			}
			set
			{
				this.entityIdDataName = value;
				this.OnPropertyChanged("EntityIdDataName");
			}
		}

		#endregion


		#region Static - Entity Type

		[PropertyClassification(1, "Entity Type Name", new string[] { "Data" })]
		[WritableValue()]
		[TypePickerEditor( TypeCategory.EntityType )]
		[PropertyHiddenByValue("StaticEntityType", true)]
		public string EntityTypeName
		{
			get
			{
				return this.entityTypeName;
			}
			set
			{
				this.entityTypeName = value;
				this.OnPropertyChanged("EntityTypeName");
			}
		}
		#endregion


		#region Static - Entity ID

		[WritableValue()]
		[PropertyClassification(4, "Entity ID", new string[] { "Data" })]
		[PropertyHiddenByValue("StaticEntityID", true)]
		public string EntityID
		{
			get
			{
				return this.entityID;
			}
			set
			{
				this.entityID = value;
				this.OnPropertyChanged("EntityID");
			}
		}



		#endregion
	}
}
