/*
 * Maps rulebase categories between DsRulebase rows and model objects. Categories.Load clears the
 * collection and builds one Category per Category table row, and Categories.Save writes each one
 * back, updating the row with the same key or adding a new one. Each Category fetches its rules
 * from the controller on demand and keeps them until UpdateRules drops them.
 */
using System.Data;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// A category of the rulebase, to classify rules.
    /// </summary>
    public class Category : ModelObject
    {
        private string description = string.Empty;
        private EnforceRulePrincipals rules;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Rules of this category, built on first read after UpdateRules.
        /// </summary>
        public EnforceRulePrincipals Rules
        {
            // The null-coalescing assignment runs the controller lookup once; later reads return
            // the cached collection until UpdateRules sets the field back to null.
            get { return rules ?? (rules = Controller.Instance.Rules.GetByCategory(this)); }
        }

        public void UpdateRules()
        {
            rules = null;
        }

        internal override void Load(DataRow row)
        {
            DsRulebase.CategoryRow categoryRow = (DsRulebase.CategoryRow)row;
            id = categoryRow.category_id;
            name = categoryRow.category_name;
            description = categoryRow.category_desc;
        }

        internal override void Save(DataSet ds)
        {
            DsRulebase.CategoryDataTable table = ((DsRulebase)ds).Category;
            // FindBycategory_id returns null when no row has this key, so a category not yet saved
            // gets a fresh detached row that carries the column defaults.
            DsRulebase.CategoryRow row = table.FindBycategory_id(id) ?? (DsRulebase.CategoryRow)table.NewRow();
            row.category_name = name;
            row.category_desc = description;
            // Only a fresh row is still detached here; after it is added, its key is copied into
            // id so the next Save finds and updates that row instead of adding another.
            if (row.RowState == DataRowState.Detached)
            {
                table.Rows.Add(row);
                id = row.category_id;
            }
        }
    }

    public class Categories : ModelCollection<string, Category>
    {
        internal Categories()
        {
        }

        public override Category NewItem
        {
            get { return new Category(); }
        }

        /// <summary>
        /// Returns null when no category has the ID.
        /// </summary>
        public Category GetByID(int anID)
        {
            foreach (Category category in this)
                if (category.ID == anID)
                    return category;
            return null;
        }

        internal override void Load(DataSet ds)
        {
            // Clearing first makes a second Load replace the categories rather than append
            // duplicates.
            Clear();
            foreach (DsRulebase.CategoryRow row in ((DsRulebase)ds).Category)
            {
                Category category = new Category();
                category.Load(row);
                Add(category);
            }
        }

        internal override void Save(DataSet ds)
        {
            foreach (Category category in this)
                category.Save(ds);
        }
    }
}
