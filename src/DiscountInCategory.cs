/*
 * Two holders for discounts set per category. SumDiscountInCategory pairs an id and category with
 * an applied flag. PercentDiscountInCategory keeps a signed percent as a type string (none,
 * discount or charge) plus a magnitude. SetDiscount splits a signed value into those two parts and
 * GetDiscount joins them back. The Type and Percent setters cap the magnitude at 100 and zero it
 * for the none type.
 */
using System;
using Brarovo.Plugin.DiscountSystem.Properties;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Brarovo.Plugin.DiscountSystem
{
	/// <summary>Класс для хранения скидок в категориях</summary>
	public sealed class SumDiscountInCategory
	{
	    [UsedImplicitly]
	    public SumDiscountInCategory()
	    {
        //для рефлекшна
	    }

	    public SumDiscountInCategory(Guid id, string category, bool isApplied)
		{
			Id = id;
			Category = category;
			IsApplied = isApplied;
		}

		/// <summary>Id скидки</summary>
		public Guid Id { get; set; }
		/// <summary>Категория</summary>
		public string Category { get; set; }
		/// <summary>Применима ли</summary>
		public bool IsApplied { get; set; }
	}

	/// <summary>Класс для хранения скидок\наценок в категориях</summary>
	public sealed class PercentDiscountInCategory
	{
		#region Fields

		/// <summary>Тип</summary>
		private string type;
		/// <summary>Процент</summary>
		private decimal percent;

		#endregion // Fields

		#region Constants
        /// <summary>Наценка</summary>
        private static readonly decimal MaxCharge = 100;
        /// <summary>Скидка</summary>
        private static readonly decimal MaxDiscount = 100;
	    #endregion

		#region Properties

		/// <summary>Типы наценок-скидок</summary>
		public static ICollection Types { get { return new List<string>(new string[] {Resources.DiscountInCategoryNone, Resources.DiscountInCategoryDiscount, Resources.DiscountInCategoryCharge}); } }

		/// <summary>
		/// Leaves type null; GetDiscount then returns 0 because null matches neither the charge nor
		/// the discount string.
		/// </summary>
		[UsedImplicitly]
		public PercentDiscountInCategory()
		{
		}

		public PercentDiscountInCategory(Guid id, string category)
		{
			Id = id;
			Category = category;
			// SetDiscount(0) sets the type to none, so a new instance reads as having no value.
			SetDiscount(0);
		}

		#endregion

		#region Methods

		/// <summary>Задать значение скидки</summary>
		/// <param name="percent">Значение. Может быть, как отрицательным для наценки, так и положительным для скидки</param>
		public void SetDiscount(decimal percent)
		{
			// The sign picks the type and a negative value is stored positive. For example, -15
			// gives type charge with percent 15, and GetDiscount returns -15. No cap is applied on
			// this path, so 150 is kept as 150.
			this.percent = percent;
			if (percent == 0)
			{
				type = Resources.DiscountInCategoryNone;
			}
			else if (percent > 0)
			{
				type = Resources.DiscountInCategoryDiscount;
			}
			else
			{
				type = Resources.DiscountInCategoryCharge;
				this.percent = percent * -1;
			}
		}

		/// <summary>Получить значение скидки</summary>
		/// <returns>Значение. Может быть, как отрицательным для наценки, так и положительным для скидки</returns>
		public decimal GetDiscount()
		{
			// The type is matched against the exact resource strings; any other value yields 0.
			if (type == Resources.DiscountInCategoryCharge)
			{
				return -percent;
			}
			if (type == Resources.DiscountInCategoryDiscount)
			{
				return percent;
			}
			return 0;
		}

		#endregion

		#region Properties

		/// <summary>Скидка-наценка установлена</summary>
		public bool HasValue
		{
			// True for charge and discount, and also for a null or unrecognised type.
			get { return type != Resources.DiscountInCategoryNone; }
		}

		/// <summary>Id</summary>
		public Guid Id { get; set; }

		/// <summary>Категория</summary>
		public string Category { get; set; }

		/// <summary>Тип</summary>
		public string Type
		{
			get { return type; }
			set
			{
				// Changing the type keeps the magnitude within its cap. For example, discount 30
				// switched to charge stays 30 and GetDiscount returns -30; switching to none
				// zeroes it.
				type = value;
				CorrectPercent();
			}
		}

		/// <summary>Процент</summary>
		public decimal Percent
		{
			get { return percent; }
			set
			{
				percent = value;
				CorrectPercent();
			}
		}

		#endregion

		#region Private methods
        /// <summary>Корректировать скидку-наценку</summary>
        private void CorrectPercent()
        {
            // Only values above 100 are reduced. For example, Percent = 120 with type charge
            // becomes 100; a negative value is left as is.
            if (type == Resources.DiscountInCategoryCharge)
            {
                if (percent > MaxCharge)
                {
                    percent = MaxCharge;
                }
            }
            else if (type == Resources.DiscountInCategoryDiscount)
            {
                if (percent > MaxDiscount)
                {
                    percent = MaxDiscount;
                }
            }
            else
            {
                percent = 0;
            }
        }
		#endregion
	}
}
