/* Stands in for the native library mcprime (the maker's connection helper): exports only
   mc_connection_load_helper, which the newsfeed, rate and company-info implementations call first. */
#include <stdio.h>

static int helper_loaded;

void mc_connection_load_helper(void)
{
    if (!helper_loaded)
    {
        helper_loaded = 1;
        printf("[mcprime] connection helper loaded\n");
        fflush(stdout);
    }
}
