using System;
using Autodesk.Revit.DB;

namespace BLSystemReinforcement
{
    /// <summary>
    /// Runs model changes inside a Revit transaction, since Revit changes the model only inside
    /// one.
    /// </summary>
    public static class Transact
    {
        /// <summary>
        /// When the document already has an open transaction (a caller's Transact.Using, or the
        /// app's), the action runs in it. Otherwise a new transaction is started, the action runs
        /// and the transaction commits; when the action throws, it rolls back and the exception
        /// goes on to the caller.
        /// </summary>
        public static void Using(Document doc, Action action)
        {
            if (doc.IsModifiable)
            {
                action();
                return;
            }

            var transaction = new Transaction(doc, "BLSystemReinforcement");
            transaction.Start();
            try
            {
                action();
            }
            catch
            {
                transaction.RollBack();
                throw;
            }
            transaction.Commit();
        }
    }
}
