namespace Velneto.LandeTor.DocumentDistribution
{
    public static class LetterLoaderFactory
    {
        /// <summary>
        /// The loader of the studies that letters of the type (any type when null) are made for.
        /// </summary>
        public static ILoader CreateLetterLoader(decimal? aDocumentTypeKey)
        {
            return new LetterLoader();
        }
    }
}
