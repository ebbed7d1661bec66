/*
 * Holds the named animation categories in a form XmlSerializer can write and rebuild. Categories
 * owns a list of Category entries, and each entry has a name, info text, a color and a list of
 * CategoryAnimation names. Every lookup and delete scans the list and matches on Name, stopping at
 * the first hit. AddCategory refuses a name that is already present, so names stay unique as long
 * as entries are added only through it. The UI reads and changes this list as its single store.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

namespace AnimationCategories
{
    [XmlType("Category")]
    public class Category
    {
        [XmlElement("Name")]
        public string Name { get; set; }
        [XmlElement("Info")]
        public string Info { get; set; }
        [XmlElement("Color")]
        public Color Color { get; set; }
        [XmlArray("Animations")]
        [XmlArrayItem("Animation")]
        public List<CategoryAnimation> Animations { get; set; }

        public Category(string name, string info, Color color, List<CategoryAnimation> animations)
        {
            Name = name;
            Info = info;
            Color = color;
            Animations = animations;
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create each entry before it
        /// fills the properties from the XML elements.
        /// </summary>
        public Category() { }
    }

    public class Categories
    {
        /// <summary>
        /// This is a public field so XmlSerializer writes it, and it is initialized here so a new
        /// store starts empty rather than null.
        /// </summary>
        [XmlArray("CategoriesList")]
        [XmlArrayItem("Category")]
        public List<Category> CategoriesList = new List<Category>();

        public bool AddCategory(string name, string info, Color color ,List<CategoryAnimation> animations)
        {
            if (!HasCategoryWithName(name))
            {
                CategoriesList.Add(new Category(name, info, color, animations));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers that add or remove items change the store
        /// itself.
        /// </summary>
        public List<Category> GetCategories()
        {   
            return CategoriesList;
        }

        public List<string> GetCategoriesNames()
        {
            List<string> names = new List<string>();

            foreach (Category cat in CategoriesList)
            {
                names.Add(cat.Name);
            }

            return names;
        }

        /// <summary>
        /// The HashSet drops names that appear in more than one category, so Wave used in two
        /// categories is returned once. The order of the returned list follows the set and is not
        /// defined.
        /// </summary>
        public List<string> GetUsedAnimationsNames()
        {
            HashSet<string> names = new HashSet<string>();

            foreach (Category cat in CategoriesList)
            {
                foreach (CategoryAnimation anim in cat.Animations)
                {
                    names.Add(anim.Name);
                }
            }

            return new List<string>(names);
        }

        public bool HasCategoryWithName(string name)
        {
            foreach (Category cat in CategoriesList)
            {
                if (cat.Name == name)
                    return true;
            }

            return false;
        }

        public string GetCategoryInfo(string categoryName)
        {
            foreach (Category cat in CategoriesList)
            {
                if (cat.Name == categoryName)
                {
                    return cat.Info;
                }
            }

            return null;
        }

        /// <summary>
        /// Falls back to white when no category has that name.
        /// </summary>
        public Color GetCategoryColor(string categoryName)
        {
            foreach (Category cat in CategoriesList)
            {
                if (cat.Name == categoryName)
                {
                    return cat.Color;
                }
            }

            return Color.white;
        }

        /// <summary>
        /// Returns the category's own list, not a copy, or null when no category has the name.
        /// </summary>
        public List<CategoryAnimation> GetCategoryAnimations(string categoryName)
        {
            foreach (Category cat in CategoriesList)
            {
                if (cat.Name == categoryName)
                {
                    return cat.Animations;
                }
            }

            return null;
        }

        public bool DeleteCategory(string categoryName)
        {
            foreach (Category cat in CategoriesList)
            {
                if (cat.Name == categoryName)
                {
                    // Returning right after Remove ends the loop before the enumerator would be
                    // advanced over the changed list, which List would reject with an exception.
                    CategoriesList.Remove(cat);
                    return true;
                }
            }

            return false;
        }

        public bool DeleteAnimationFromCategory(string categoryName, string animName)
        {
            foreach (Category cat in CategoriesList)
            {
                if (cat.Name == categoryName)
                {
                    foreach (CategoryAnimation anim in cat.Animations)
                    {
                        if (anim.Name == animName)
                        {
                            // As above, the immediate return keeps the changed Animations list
                            // from being enumerated again.
                            cat.Animations.Remove(anim);
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }

    [XmlType("CategoryAnimation")]
    public class CategoryAnimation
    {
        [XmlElement("Name")]
        public string Name;
        /// <summary>
        /// The parameterless constructor and the public Name field let XmlSerializer rebuild each
        /// entry from its Name element.
        /// </summary>
        public CategoryAnimation () { }
        public CategoryAnimation(string name)
        {
            Name = name;
        }
    }
}
