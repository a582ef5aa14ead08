/*
 * Holds a working set of a scenario's debts and payments, plus result values (payoff time, total
 * paid, total interest) for modeling. LoadDebts and LoadPayments clear the held collections and
 * refill them with Clone(true) copies of the given items, so the model holds its own instances
 * rather than the caller's. Debts are then ordered by rate, highest first. The result properties
 * are plain stored values that this class never computes.
 */
using System.Collections.Generic;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using System.ComponentModel;

namespace PrinoTia.ExpressBudget.Model.DataModeling
{
    public class ScenarioModel
    {
        List<ScenarioEntry> entries = new List<ScenarioEntry>();

        /// <summary>
        /// Setters only swap the reference; no change notification is raised, unlike the entity
        /// properties elsewhere in the model.
        /// </summary>
        public List<ScenarioEntry> Entries
        {
            get { return entries; }
            set 
            {
                if (entries == value)
                {
                    return;
                }
                entries = value;
            }
        }

        PaymentCollection paymentCollection = new PaymentCollection();

        public PaymentCollection PaymentCollection
        {
            get { return paymentCollection; }
            set 
            {
                if (paymentCollection == value)
                {
                    return;
                }
                paymentCollection = value;
            }
        }

        DebtCollection debtCollection = new DebtCollection();

        public DebtCollection DebtCollection
        {
            get { return debtCollection; }
            set
            {
                if (debtCollection == value)
                {
                    return;
                }
                debtCollection = value;
            }
        }

        string payoffTime;

        public string PayoffTime
        {
            get { return payoffTime; }
            set 
            {
                if (payoffTime == value)
                {
                    return;
                }
                payoffTime = value;
            }
        }

        decimal totalPaid;

        public decimal TotalPaid
        {
            get { return totalPaid; }
            set 
            {
                if (totalPaid == value)
                {
                    return;
                }
                totalPaid = value;
            }
        }

        decimal totalInterest;

        public decimal TotalInterest
        {
            get { return totalInterest; }
            set 
            {
                if (totalInterest == value)
                {
                    return;
                }
                totalInterest = value;
            }
        }

        /// <summary>
        /// Clearing first means a second call replaces the debts rather than appending. Each source
        /// debt is cloned with cloneAsNew true. The final descending sort puts the highest-rate
        /// debt at index 0.
        /// </summary>
        public virtual void LoadDebts(DebtCollection list)
        {
            this.DebtCollection.Clear();
            foreach (Debt debt in list)
            {
                this.DebtCollection.Add(debt.Clone(true) as Debt);
            }
            this.DebtCollection.SortByRate(ListSortDirection.Descending);
        }

        /// <summary>
        /// Same replace-and-clone pattern as LoadDebts, but the payments keep the order of the
        /// source list.
        /// </summary>
        public virtual void LoadPayments(PaymentCollection list)
        {
            this.PaymentCollection.Clear();
            foreach (Payment payment in list)
            {
                this.PaymentCollection.Add(payment.Clone(true) as Payment);
            }
        }
    }
}
