using System;
using System.Windows.Forms;

namespace Brarovo.Plugin.DiscountSystem
{
	/// <summary>Информация об одном месте внутри вложенной скидки</summary>
	public class DiscountPlace
	{
		/// <summary>
		/// For derived classes and reflection-based creation; fields stay at their defaults.
		/// </summary>
		protected DiscountPlace()
		{
		}

		/// <summary>Создает экземпляр класса</summary>
		/// <param name="placeId">Id места</param>
		/// <param name="placeName">Имя места</param>
		/// <param name="isMeaningfulEntity">Признак имеющей смысл сущности</param>
		/// <param name="parentId">Id родителя</param>
		/// <param name="included">Состояние флага "Добавлено"</param>
		public DiscountPlace(Guid placeId, string placeName, bool isMeaningfulEntity, Guid? parentId, CheckState included)
		{
			this.placeId = placeId;
			this.placeName = placeName;
			this.isMeaningfulEntity = isMeaningfulEntity;
			this.parentId = parentId;
			this.included = included;
		}

		/// <summary>
		/// Places created without an explicit state start fully included (Checked).
		/// </summary>
		public DiscountPlace(Guid placeId, string placeName, bool isMeaningfulEntity, Guid? parentId)
			: this(placeId, placeName, isMeaningfulEntity, parentId, CheckState.Checked)
		{
		}

		private Guid placeId;

		/// <summary>Id места</summary>
		public Guid PlaceId
		{
			get { return placeId; }
			set { placeId = value; }
		}

		private string placeName;

		/// <summary>Имя места</summary>
		public string PlaceName
		{
			get { return placeName; }
			set { placeName = value; }
		}

		private bool isMeaningfulEntity;

		/// <summary>Признак имеющей смысл сущности</summary>
		public bool IsMeaningfulEntity
		{
			get { return isMeaningfulEntity; }
			set { isMeaningfulEntity = value; }
		}

		private Guid? parentId;

		/// <summary>Id родителя</summary>
		public Guid? ParentId
		{
			get { return parentId; }
			set { parentId = value; }
		}

		/// <summary>
		/// CheckState rather than bool so a parent place can show Indeterminate when only some of
		/// its children are included.
		/// </summary>
		private CheckState included;

		/// <summary>Состояние флага "Добавлено"</summary>
		public CheckState Included
		{
			get { return included; }
			set { included = value; }
		}
	}
}
