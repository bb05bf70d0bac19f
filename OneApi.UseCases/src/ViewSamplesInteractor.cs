/*
 * Gathers samples, builds a category tree and a search index from them, and shows the samples view
 * with the result. Handle reads the online feeds through the view's repository. It turns to the
 * view's archive only when those feeds give no samples and offline samples are enabled.
 * CategorizeSamplesAndBuildSearchTree filters the samples, refills the shared SearchTree singleton
 * and places each sample under its slash-separated categories via InflateCategory; OrderCategories
 * then sorts the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OneApi.Core.Dto;
using OneApi.Core.Contracts;
using OneApi.Core.Contracts.MessageQueue;
using OneApi.Core.Entities;
using OneApi.Core.Entities.Search;
using OneApi.Core.Entities.Filters;
using OneApi.Core.Interfaces.Filters;
using OneApi.Core.Interfaces;

namespace OneApi.UseCases
{
    // Invoke the view
    public class ViewSamplesInteractor : IRequestHandler<ViewSamplesRequestMessage, ViewSamplesResponseMessage>
    {
        #region Properties
        /// <summary>
        /// Gets or sets the view for the request
        /// </summary>
        public ISamplesView SamplesView { get; set; }

        /// <summary>
        /// Gets the message service.
        /// </summary>
        /// <value>
        /// The message service.
        /// </value>
        public IOneApiMQService MessageService { get; }

        #endregion

        /// <summary>
        /// ViewSamplesInteractor Constructor
        /// </summary>
        /// <param name="samplesView"></param>
        public ViewSamplesInteractor(ISamplesView samplesView, IOneApiMQService mqService)
        {
            this.SamplesView = samplesView;
            this.MessageService = mqService;
        }

        #region Interactor
        public ViewSamplesResponseMessage Handle(ViewSamplesRequestMessage message)
        {
            this.MessageService.EnQueue(new OneApiMessage(MessageType.Info, "View Samples Interactor...Begin"));
            bool offlineSamplesActive = message.OfflineSamplesActive;
            this.MessageService.EnQueue(new OneApiMessage(MessageType.Info, $"Offline samples enabled: {offlineSamplesActive.ToString()}"));
            // Stays false when offline samples or no samples are used; it is returned to the
            // caller in the response.
            bool useOnlineSamples = false;
            List<ISample> activeSamples = new List<ISample>();
            this.MessageService.EnQueue(new OneApiMessage(MessageType.Info, "Inflating Online Samples feed."));
            message.OnlineFeeds.ForEach(feed =>
            {
                activeSamples.AddRange(this.SamplesView.Repository.GetInflatedFeed(feed, false));
            });

            // Offline feeds are read only when online feeds gave no sample and offline samples are
            // enabled; with neither, an empty list is categorized.
            if(activeSamples.Count > 0)
            {
                useOnlineSamples = true;
            }
            else if (offlineSamplesActive)
            {
                this.MessageService.EnQueue(new OneApiMessage(MessageType.Info, "Inflating Offline Samples feed."));
                message.OfflineFeeds.ForEach(feed =>
                {
                    activeSamples.AddRange(this.SamplesView.Archive.GetInflatedFeed(feed, false));
                });
            }

            ICategoryData categoryData = CategorizeSamplesAndBuildSearchTree(activeSamples);

            // activeSamples is never null here, so categoryData is non-null and success is true
            // unless an exception is thrown.
            bool success = (categoryData != null);
            this.MessageService.EnQueue(new OneApiMessage(MessageType.Info, "View Samples Interactor...End"));
            this.SamplesView.SetDataContext(categoryData);
            this.SamplesView.ShowView();

            return new ViewSamplesResponseMessage(success, categoryData,
                                                  new List<string>(), useOnlineSamples);
        }

        private ICategoryData CategorizeSamplesAndBuildSearchTree(List<ISample> activeSamples)
        {
            if (activeSamples == null)
            {
                return null;
            }
            var filter = new List<IPredicate>()
            {
                new OSPredicate("windows"),
                new BuilderPredicate()
            };
            var samplesFilter = new SamplesFilter(filter);
            // Only samples passing the two predicates above are indexed and categorized, cast back
            // to ISample.
            var samples = samplesFilter.Process(activeSamples.ToList<IFilterable>()).Cast<ISample>();
            List<ICategory> categories = new List<ICategory>();
            // SearchTree is a shared singleton, so it is emptied to drop entries from an earlier
            // call.
            SearchTree.Instance.Clear();

            foreach (var sample in samples)
            {
                // Each sample is indexed under its ID, its example's description and each raw
                // category string.
                SearchTree.Instance.FeedTree(sample.ID, sample);
                SearchTree.Instance.FeedTree(sample.example.description, sample);
                sample.Categories.ToList().ForEach(x =>
                {
                    SearchTree.Instance.FeedTree(x, sample);
                });
                foreach (var category in sample.Categories)
                {
                    // E.g. Toolkit/Graphics/Rendering gives Graphics, Rendering once a leading
                    // toolkit segment, in any case, is dropped; a bare Toolkit leaves an empty
                    // list and InflateCategory returns null.
                    List<string> categoryHierarchy = category.Split('/').ToList();
                    //Eliminate 'Toolkit'
                    if (categoryHierarchy.Count > 0 &&
                        categoryHierarchy[0].ToLower().Equals("toolkit"))
                    {
                        categoryHierarchy.RemoveAt(0);
                    }

                    var inflatedCategory = InflateCategory(sample, categoryHierarchy, ref categories);

                    // InflateCategory extends an existing root in place, so only a root with a new
                    // name is appended.
                    if (inflatedCategory != null &&
                        !categories.Exists(x => x.Name == inflatedCategory.Name))
                    {
                        categories.Add(inflatedCategory);
                    }
                }
            }
            SearchTree.Instance.MergeSubStrings();
            return new CategoryData(OrderCategories(categories));
        }

        /// <summary>
        /// Sorts roots by name and each level's samples by ID, recursing into every child, also
        /// an only child.
        /// </summary>
        private List<ICategory> OrderCategories(List<ICategory> categories)
        {
            for (int i = 0; i < categories.Count; i++)
            {
                if (categories[i].Children.Count > 0)
                {
                    // Children are sorted recursively and replaced with a new collection in that
                    // order.
                    categories[i].Children = new System.Collections.ObjectModel.Collection<ICategory>(OrderCategories(categories[i].Children.ToList()));
                }
                if (categories[i].Samples.Count > 1)
                {
                    categories[i].Samples = categories[i].Samples.OrderBy(x => x.ID).ToList();
                }
            }
            // Returns a new list; the order of the list passed in is not changed.
            return categories.OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Walks the hierarchy, reusing the node of the same name at each level or creating it,
        /// then adds the sample to the last node. Example: Graphics, Rendering with an existing
        /// Graphics root puts the sample in its Rendering child, made if absent. Blank segments
        /// below the root are named Other.
        /// </summary>
        private ICategory InflateCategory(ISample sample, List<string> categoryHierarchy, ref List<ICategory> categoryList)
        {
            if (categoryHierarchy == null ||
                categoryHierarchy.Count == 0)
            {
                return null;
            }

            string rootCategoryName = categoryHierarchy[0];
            ICategory rootCategory = categoryList.FirstOrDefault(x => x.Name == rootCategoryName) ??
                                     new Category(rootCategoryName, null);

            ICategory activeCategory = rootCategory;
            // This shortens the caller's list, so the loop sees only the levels below the root.
            categoryHierarchy.RemoveAt(0);

            foreach (string category in categoryHierarchy)
            {
                var newCategory = activeCategory.Children.FirstOrDefault(x => x.Name == category);
                if (newCategory == null)
                {
                    string subCategory = category;
                    if (String.IsNullOrEmpty(category) || String.IsNullOrWhiteSpace(category))
                    {
                        subCategory = "Other";
                    }
                    newCategory = new Category(subCategory, null);
                    activeCategory.Children.Add(newCategory);
                }
                activeCategory = newCategory;
            }
            activeCategory.Samples.Add(sample);

            // Returns the root whether found or new; the caller decides whether to add it.
            return rootCategory;
        }

        #endregion
    }
}
