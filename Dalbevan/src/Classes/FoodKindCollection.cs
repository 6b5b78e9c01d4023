using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dalbevan.Classes
{
    /// <summary>
    /// Kolekcia tried jedál.
    /// </summary>
    [Guid("8220308F-25CB-3B7C-8043-214821A28558"),
    ProgId("Kelp.Eat.Terminal.FoodKinds"),
    ClassInterface(ClassInterfaceType.AutoDual)]
    public class FoodKindCollection : List<FoodKind>
    {
        /// <summary>
        /// A list of meal kinds for COM. The Add and Clear wrappers give COM callers named methods.
        /// </summary>
        public FoodKindCollection() : base() { }
        public FoodKindCollection(FoodKind[] array) : base(array) { }

        /// <summary>
        /// Pridá triedu jedla do kolekcie.
        /// </summary>
        /// <param name="foodKind">Triedu jedla, ktorá sa pridá do kolekcie.</param>
        public void AddFoodKind(FoodKind foodKind) { Add(foodKind); }

        /// <summary>
        /// Vymaže celú kolekciu tried jedál.
        /// </summary>
        public void ClearFoodKinds() { Clear(); }

        /// <summary>
        /// Vytvorí a vráti novú triedu jedla.
        /// </summary>
        /// <returns>Nová trieda jedla.</returns>
        public FoodKind CreateFoodKind() { return new FoodKind(); }
    }
}
