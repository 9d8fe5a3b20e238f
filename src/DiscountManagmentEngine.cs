using Brarovo.Plugin.DiscountSystem.BraratroFront;

namespace Brarovo.Plugin.DiscountSystem
{
    /// <summary>
    /// Реализация методов взаимодействия со скидками braratroOffice для braratroCard.
    /// </summary>
    public static class DiscountManagmentEngine
    {
        /// <summary>
        /// Реализация методов braratroOffice для braratroCard.
        /// </summary>
        public static IDiscountSystemAdapter DiscountManager
        {
            // Set from outside before any form uses it; callers read it without a null check.
            get; 
            set;
        }
    }
}
