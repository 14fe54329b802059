// Part of the stand-in for the FM application server, written for this project.
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    public partial class Scheme
    {
        public IClassifierCollection Classifiers
        {
            get { return new ClassifierCollection(this); }
        }

        /// <summary>The classifiers are the scheme's entities, found by object key.</summary>
        private class ClassifierCollection : IClassifierCollection
        {
            private readonly Scheme scheme;

            public ClassifierCollection(Scheme scheme)
            {
                this.scheme = scheme;
            }

            public IClassifier this[string key]
            {
                get { return (IClassifier)scheme.RootPackage.FindEntityByName(key); }
            }
        }
    }
}
