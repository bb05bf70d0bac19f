/*
 * A sample entry and its parsed metadata. Sample exposes ID, categories, OS, builders and project
 * options by reading them from the nested Example, which the constructor always creates. Identity,
 * equality, hashing and ordering all use the path alone. So sorted sets and LINQ set operations
 * treat samples with the same path as one sample, and a sample's path must not change while it
 * sits in such a set.
 */
#region using
using System.Collections.Generic;
using OneApi.Core.ExtensionMethods;
using OneApi.Core.Contracts;
using OneApi.Core.Interfaces;
using System;
using OneApi.Core.Constants.Builders;
using OneApi.Core.Interfaces.Filters;
#endregion

namespace OneApi.Core.Entities
{
    public class Sample : EntityBase, ISample, IFilterable
    {
        #region public constructor
        public Sample()
        {
            // Creating Example here means ID, OS and the other properties that read from it do not
            // throw on a new sample, unless a caller later sets example to null.
            example = new Example();
        }
        #endregion

        #region Public Properties
        public string ID
        {
            get { return this.example.name; }
        }

        /// <summary>
        /// When the plural array is missing, the single category is wrapped in a one-item array.
        /// For example, category "CPU" with no categories gives ["CPU"]. If both are null, the
        /// result is [null], not an empty array.
        /// </summary>
        public string[] Categories
        {
            get 
            {
                if (this.example.categories == null)
                {
                    return new[] { this.example.category };
                }
                else
                {
                    return this.example.categories;
                }
            }
        }

        /// <summary>
        /// The list defaults to empty, but a caller can set example.os to null, and OSPredicate
        /// throws on a null list.
        /// </summary>
        public List<string> OS
        {
            get { return this.example.os; }
        }

        public List<string> Builder
        {
            get { return this.example.builder; }
        }

        public List<ProjectOption> ProjectOptions
        {
            get { return this.example.projectOptions; }
        }

        public string path { get; set; }
        public string sha { get; set; }

        public Example example { get; set; }

        public string Type { get; set; }
        #endregion

        public List<ISample> Children { get; } = new List<ISample>();

        /// <summary>
        /// This stays "Not Specified" until AssignLanguage runs, which SampleValidator does for
        /// each sample it checks.
        /// </summary>
        public string Language { get; set; } = "Not Specified";

        #region Public Methods
        /// <summary>
        /// Orders samples by path. SortedSet relies on this, so two samples with the same path
        /// count as one; a null path sorts first.
        /// </summary>
        public int CompareTo(ISample other)
        {
             return string.Compare(path, other?.path);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ISample);
        }

        public bool Equals(ISample other)
        {
            // Equal paths mean equal samples, which matches CompareTo and GetHashCode. Two samples
            // that both have a null path count as equal and both hash to 0.
            return other != null && string.Equals(other.path, this.path);
        }

        public override int GetHashCode()
        {
            return this.path?.GetHashCode() ?? 0;
        }
        #endregion
    }
    
    public class Example
    {
        #region Public Properties
        public string name { get; set; }
        public string category { get; set; }
        public string[] categories { get; set; }
        public string description { get; set; }
        public string author { get; set; }
        public string date { get; set; }
        public string tag { get; set; }
        public string sample_readme_uri { get; set; }
        public List<string> os { get; set; } = new List<string>();
        public List<string> builder { get; set; } = new List<string>();
        /// <summary>
        /// These lists start as null, unlike os and builder. AssignLanguage treats a null toolchain
        /// as C++.
        /// </summary>
        public List<string> targetDevice { get; set; } = null;
        public List<string> toolchain { get; set; } = null;
        public List<string> dependencies { get; set; } = null;
        public List<ProjectOption> projectOptions { get; set; } = null;
        #endregion
    }

    public class ProjectOption
    {
        #region Public Properties
        public string projectType { get; set; }
        public string dockerSupported { get; set; }
        #endregion
    }
}
