// Example program: prints the sum that util.cpp computes.
#include <cstdio>

int add(int a, int b);

#warning main.cpp uses the stand-in compiler

int main()
{
    std::printf("%d\n", add(2, 3));
    return 0;
}
